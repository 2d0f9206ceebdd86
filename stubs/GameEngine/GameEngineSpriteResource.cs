// Stand-in for the maker's framework: a sprite loaded by path into the Image beside it (plain: the
// art is a blank placeholder sprite, set a frame later, after which onCompleted runs).
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GameEngineSpriteResource : MonoBehaviour
{
    public Action onCompleted;

    string path;

    public Image image => GetComponent<Image>();

    public string spritePath
    {
        get => path;
        set
        {
            path = value;
            StartCoroutine(Load());
        }
    }

    IEnumerator Load()
    {
        yield return null;
        image.sprite = Blank();
        onCompleted?.Invoke();
    }

    // A blank placeholder sprite, named as its art would be.
    public static Sprite Blank(string name = "")
    {
        var sprite = Sprite.Create(new Texture2D(1, 1) { name = name }, new Rect(0, 0, 1, 1), Vector2.zero);
        sprite.name = name;
        return sprite;
    }
}
