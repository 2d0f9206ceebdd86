// Stand-in for the maker's framework: a scroll view over the child nodes of its content, with the
// controller navigation of those nodes. Nothing is drawn, so scrolling moves nothing.
using UnityEngine;
using UnityEngine.UI;

public class GameEngineScrollView : MonoBehaviour
{
    public enum ScrollTo { Beginning }

    public Transform content;

    public void Scroll(ScrollTo scrollTo, bool animated)
    {
    }

    public void RebuildFocusableNodesList()
    {
    }

    public void SetNavigationUp(Transform node, Selectable target = null)
    {
        node.GetComponent<GameEngineFocusable>()?.SetNavigationUp(target);
    }

    public void SetNavigationDown(Transform node, Selectable target = null)
    {
        node.GetComponent<GameEngineFocusable>()?.SetNavigationDown(target);
    }

    public void SetNavigationLeft(Transform node, Selectable target = null)
    {
        node.GetComponent<GameEngineFocusable>()?.SetNavigationLeft(target);
    }

    public void SetNavigationRight(Transform node, Selectable target = null)
    {
        node.GetComponent<GameEngineFocusable>()?.SetNavigationRight(target);
    }
}
