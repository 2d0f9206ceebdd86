/*
 * Shows a random loading tip in the attached Text on enable and replaces it every four seconds
 * while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tip : MonoBehaviour
{
    private Text labelText;

    private void OnEnable()
    {
        labelText = GetComponent<Text>();
        // The first repeat fires after four seconds, so the direct NextTip call fills the label at
        // once.
        InvokeRepeating("NextTip", 4f, 4f);

        NextTip();
    }

    private void OnDisable()
    {
        CancelInvoke("NextTip");
    }

    private void NextTip()
    {
        if (GameEngineSingleton<GameProfile>.Instance.tips.Count > 0)
        {
            // Random.Range with int bounds excludes the upper bound, so the index stays within the
            // list.
            labelText.text = GameEngineSingleton<GameProfile>.Instance.tips[UnityEngine.Random.Range(0, GameEngineSingleton<GameProfile>.Instance.tips.Count)];
        }
        else
        {
            labelText.text = string.Empty;
        }
    }
}
