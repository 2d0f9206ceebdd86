using System.Collections.Generic;
using System.Linq;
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
        List<Material> dresses = teamDefinition.materialDresses.Where(dress => dress != null).ToList();
        SetSelectedDress(dresses[(dresses.IndexOf(selectedDress) + 1) % dresses.Count]);
    }
}
