using UnityEngine;

[System.Serializable]
[CreateAssetMenu (fileName = "CountryFlags", menuName = "Zendator/Create CountryFlags", order = 1)]
public class CountryFlags : ScriptableObject
{
	public Sprite[] countryFlags;

	public Sprite GetFlagForCountryCode(string isoCountryCode)
	{
		if (string.IsNullOrEmpty (isoCountryCode))
			return null;

		isoCountryCode = isoCountryCode.ToLower ();

		foreach (Sprite sp in countryFlags) 
		{
			if (sp.name.ToLower () == isoCountryCode)
			{
				return sp;
			}
		}

		return null;
	}
}
