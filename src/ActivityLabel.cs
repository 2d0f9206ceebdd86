using UnityEngine;
using UnityEngine.UI;

public class ActivityLabel : MonoBehaviour
{
    public Text label;
    public string[] names;

    public void UpdateNames()
    {
        if (names.Length > 0)
        {
            label.text = names[Random.Range(0, names.Length)];
        }
    }
}
