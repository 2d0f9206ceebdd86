// Stand-in for the maker's framework: small helpers (clearing child objects, category lists, textures as text).
using System;
using System.Linq;
using UnityEngine;

public static class GameEngineMisc
{
    // The children are gone at once, so that callers can rebuild and index the parent straight away.
    public static void DestroyChildGameObjects(Transform parent, bool immediate = false, bool includeInactive = false, bool detach = false)
    {
        foreach (Transform child in parent) UnityEngine.Object.DestroyImmediate(child.gameObject);
    }

    public static void DestroyChildGameObjectsOfType(Transform parent, Type type, bool immediate = false, bool includeInactive = false, bool detach = false)
    {
        foreach (Transform child in parent)
            if (child.GetComponent(type) != null) UnityEngine.Object.DestroyImmediate(child.gameObject);
    }

    public static bool CommaSeparatedStringMatches(string commaSeparated, string value)
    {
        return commaSeparated != null && commaSeparated.Split(',').Any(entry => entry.Trim() == value);
    }

    public static string TextureToString(Texture2D texture, TextureFormat format, bool scaleDown, int maxLength = 30000)
    {
        return texture == null ? "" : Convert.ToBase64String(texture.EncodeToPNG());
    }

    public static Texture2D StringToTexture(string text)
    {
        try
        {
            var texture = new Texture2D(1, 1);
            return texture.LoadImage(Convert.FromBase64String(text)) ? texture : null;
        }
        catch (FormatException)
        {
            return null;
        }
    }
}
