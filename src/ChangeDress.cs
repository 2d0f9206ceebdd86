using System.Collections.Generic;
using UnityEngine;

public class ChangeDress : MonoBehaviour
{
    public TeamDefinition teamDefinition;
    public Material selectedDress;
    public GameEngineAnimatedCharacter animatedCharacter;

    public void SetSelectedDress(Material dress)
    {
        selectedDress = dress;
        animatedCharacter.meshRenderer.material = dress;
    }

    public void OnChangeDressClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        List<Material> dresses = new List<Material>();
        foreach (Material dress in teamDefinition.materialDresses)
        {
            if (dress != null)
            {
                dresses.Add(dress);
            }
        }
        SetSelectedDress(dresses[(dresses.IndexOf(selectedDress) + 1) % dresses.Count]);
    }
}
