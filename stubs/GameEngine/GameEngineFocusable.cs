// Stand-in for the maker's framework: explicit controller navigation from a UI element to its neighbours.
using UnityEngine;
using UnityEngine.UI;

public class GameEngineFocusable : MonoBehaviour
{
    public Selectable navigationUp;
    public Selectable navigationDown;
    public Selectable navigationLeft;
    public Selectable navigationRight;
    public Selectable navigationConfirm;

    public void SetNavigationUp(Selectable target)
    {
        navigationUp = target;
    }

    public void SetNavigationDown(Selectable target)
    {
        navigationDown = target;
    }

    public void SetNavigationLeft(Selectable target)
    {
        navigationLeft = target;
    }

    public void SetNavigationRight(Selectable target)
    {
        navigationRight = target;
    }

    public void SetNavigationConfirm(Selectable target)
    {
        navigationConfirm = target;
    }
}
