// Stand-in for the maker's framework: a scroll view that snaps to one child node of its content per
// page. The selected page is set by code (or by the host); onPageChange tells when the selected node
// changes.
using UnityEngine;

public class GameEngineSnapScrollView : GameEngineScrollView
{
    public delegate void PageSnapChange(int page, Transform node);

    public event PageSnapChange onPageChange;

    public IGameEngineSnapScrollViewSelection selectionInterface;

    Transform announced;

    public int selectedPage { get; private set; }
    public int pages => content.childCount;
    public Transform selectedTransform => selectedPage < pages ? content.GetChild(selectedPage) : null;

    public void RebuildContent()
    {
        selectedPage = Mathf.Clamp(selectedPage, 0, Mathf.Max(0, pages - 1));
    }

    public void ScrollTo(int page, bool animated = true)
    {
        selectedPage = Mathf.Clamp(page, 0, Mathf.Max(0, pages - 1));
        if (selectedTransform == announced) return;
        announced = selectedTransform;
        onPageChange?.Invoke(selectedPage, announced);
    }

    public new void ScrollTo(GameEngineScrollView.ScrollTo scrollTo, bool animated = true)
    {
        ScrollTo(0, animated);
    }

    public void ScrollNext(bool animated = true)
    {
        ScrollTo(selectedPage + 1, animated);
    }

    public void ScrollToNode(Transform node)
    {
        ScrollTo(node.GetSiblingIndex());
    }

    public void EnsureFirstVisible(Transform node, bool animated = true)
    {
        ScrollTo(node.GetSiblingIndex(), animated);
    }
}
