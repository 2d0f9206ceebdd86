/*
 * Walks the title data's matchmaking rules in order to find or host an online room. Start rewinds
 * to before the first rule and applies it, and each further Iterate moves on to the next rule.
 * Once the rules run out, a room is created and Iterate does nothing more until Reset. Update
 * times a Host rule and leaves the room when the rule's Time has passed.
 */
using UnityEngine;

public class MatchMaker
{
    PlayerAccountTitleDataMatchMaker matchMaker;
    PlayerAccountTitleDataMatchMakerRule currentRule;
    int currentRuleIndex;
    bool hostingRoom;

    public MatchMaker()
    {
        matchMaker = GameEngineSingleton<PlayerAccount>.Instance.titleData.MatchMaker;

        Reset();
    }

    public void Reset()
    {
        currentRule = null;
        // Starting at -1 makes the first GetNextRule land on index 0.
        currentRuleIndex = -1;
        hostingRoom = false;
    }

    public void Start()
    {
        Reset();
        Iterate();
    }

    // Get player balance
    // + 1 el
    // + 0 eq
    // - 1 far
    public int GetPlayerBalance()
    {
        // Always 1, so every search is centred one rank above the player's own rank.
        return 1;
    }

    PlayerAccountTitleDataMatchMakerRule GetNextRule()
    {
        // Get player rank
        int playerRank = GameEngineSingleton<GameProfile>.Instance.rankDefinition.xpToRank(GameEngineSingleton<PlayerAccount>.Instance.userProfile.xp);

        // Add player balance
        playerRank += GetPlayerBalance();

        while(true)
        {
            currentRuleIndex++;

            if(currentRuleIndex >= matchMaker.Rules.Count)
            {
                currentRule = null;
                return null;
            }

            currentRule = matchMaker.Rules[currentRuleIndex];

            return currentRule;
        }
    }

    public void Iterate()
    {
        if(hostingRoom)
        {
            return;
        }

        PlayerAccountTitleDataMatchMakerRule rule = GetNextRule();

        if(rule == null)
        {
            hostingRoom = true;
            GameEngineSingleton<NetworkManager>.Instance.CreateRoom();
        }
        else
        {
            switch(rule.Type)
            {
            case "Find":

                int playerRank = GameEngineSingleton<GameProfile>.Instance.rankDefinition.xpToRank(GameEngineSingleton<PlayerAccount>.Instance.userProfile.xp);
                playerRank += GetPlayerBalance();

                // The window is the adjusted rank plus the rule's Range, with the start clamped at
                // 0. For example, rank 5 plus 1 is 6, and Range [-2, 3] asks for ranks 4 to 9.
                int start = Mathf.Max(0, playerRank + rule.Range[0]);
                int end = playerRank + rule.Range[1];

                GameEngineSingleton<NetworkManager>.Instance.FindRoom(start, end);
            
                break;

            case "Host":

                // The timing state lives on the rule object itself and restarts at 0 each time the
                // rule is applied. Rule types other than Find and Host do nothing.
                currentRule.hostingTime = 0;
                currentRule.isHosting = true;
                GameEngineSingleton<NetworkManager>.Instance.CreateRoom();

                break;
            }
        }
    }

    public void Update()
    {
        if(currentRule == null)
        {
            return;
        }

        if(!currentRule.isHosting)
        {
            return;
        }

        // Time counts only once the room has a local player.
        if(GameEngineSingleton<NetworkManager>.Instance.localPlayer == null)
        {
            // room wasnt accepted yet
            return;
        }

        // only host will track time
            
        currentRule.hostingTime += UnityEngine.Time.deltaTime;
            
        if(currentRule.hostingTime > currentRule.Time && GameEngineSingleton<NetworkManager>.Instance.localPlayer != null)
        {
            currentRule.isHosting = false;
            GameEngineSingleton<NetworkManager>.Instance.LeaveRoom();
        }
    }
}
