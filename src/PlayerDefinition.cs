/*
 * Holds one team player's serialized defaults together with runtime overrides, and its getters
 * fall back to the defaults when an override is empty or zero. A purchased character is set
 * through instanceID and then replaces the default character, size factor and fallback name.
 * Assign and Revoke keep the character's deployedInstances count in step with giving or removing
 * that instance.
 */
using UnityEngine;
using System;

[System.Serializable]
public class PlayerDefinition
{
    /// <summary>
    /// These runtime fields are marked NonSerialized, so Unity serialization leaves them out and
    /// they are filled in at run time.
    /// </summary>
    [System.NonSerialized]
    public TeamDefinition teamDefinition;
    [System.NonSerialized]
    public string playerName_;
    [System.NonSerialized]
    public int no_;
    [System.NonSerialized]
    public int index;
	[System.NonSerialized]
	public string instanceID_;

    public int defaultNo;
	public float defaultCharacterSizeFactor;
	public CharacterDefinition defaultCharacterDefinition;
    public CharacterDefinition purchasedCharacterDefinition;

	public PlayerDefinition()
	{
	}

	public float characterSizeFactor
	{
		get
		{
			// Any purchased character gets the fixed 1.075 factor, and defaultCharacterSizeFactor
			// is ignored.
			if (purchasedCharacterDefinition != null)
			{
				return 1.075f;
			}
			
			return defaultCharacterSizeFactor;
		}
	}

    public CharacterDefinition characterDefinition
    {
        get
        {
            return purchasedCharacterDefinition != null ? purchasedCharacterDefinition : defaultCharacterDefinition;           
        }
    }

    public string playerName
    {
        get
        {
            // A null or empty name falls back to the purchased item's name, or else to "Stickman "
            // plus the team's short name, so teamDefinition must be set in that case.
            if (string.IsNullOrEmpty(playerName_))
            {
                return purchasedCharacterDefinition != null ? 
                    purchasedCharacterDefinition.itemName : "Stickman " + teamDefinition.nameShort;
            }
            
            return playerName_;
        }
        set
        {
            playerName_ = value;
        }
    }
	
	public int no
	{
		get
		{
            // Zero means no override, so no_ = 0 with defaultNo = 7 returns 7, and an explicit
            // number 0 cannot be shown.
            if (no_ == 0)
            {
                return defaultNo;
            }

            return no_;
		}
		set
		{
			no_ = value;
		}
	}

	public string instanceID
	{
		get
		{
			if (string.IsNullOrEmpty(instanceID_))
			{
				return string.Empty;
			}
			
			return instanceID_;
		}
		// Setting the ID looks up the purchased character in Items' character list, while null or
		// empty clears it so the defaults apply again.
		set 
		{
			instanceID_ = value;
			if (!string.IsNullOrEmpty(instanceID_))
			{
				purchasedCharacterDefinition = (CharacterDefinition)Items.Instance.GetItemDefinitionByInstanceID(instanceID_, Items.Instance.characterItems);
			}
			else
			{
				purchasedCharacterDefinition = null;
			}
		}

	}

	public bool IsPurchased()
    {
        if (purchasedCharacterDefinition != null)
        {
            return true;
        }        

        return false;
    }

	public void Revoke()
	{
        if (IsPurchased())
        {
            // Lowers the deployed count, asks the account to consume the character's first
            // instance, then clears the ID, which also nulls purchasedCharacterDefinition.
            purchasedCharacterDefinition.deployedInstances--;
            PlayerAccount.Instance.ConsumeItem(purchasedCharacterDefinition.instances[0], null, delegate (GameEnginePlayerAccountError error)
            {
                Debug.LogError("Failed to revoke character " + purchasedCharacterDefinition.itemName);
            }
            );
            instanceID = null;
        }
	}

	public void Assign(string assignInstanceID)
	{
		instanceID = assignInstanceID;
		// The count rises only when the lookup found a character, so an unmatched ID leaves counts
		// unchanged.
		if(purchasedCharacterDefinition != null)
		{
			purchasedCharacterDefinition.deployedInstances++;
		}
    }

    public void SetNameDefaults()
    {
        // Clears both overrides so playerName and no return to their fallbacks.
        playerName_ = string.Empty;
        no_ = 0;
    }
}
