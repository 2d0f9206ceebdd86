using System.Collections.Generic;

// The title data of the divisions by DivisionDefinition.itemID; a division without an entry reads as null.
public class PlayerAccountTitleDataDivisions : Dictionary<string, PlayerAccountTitleDataDivision>
{
	public new PlayerAccountTitleDataDivision this[string itemID]
	{
		get
		{
			PlayerAccountTitleDataDivision division;
			return itemID != null && TryGetValue(itemID, out division) ? division : null;
		}
	}
}
