// Stand-in for the maker's framework: a category button of a shop overview (only its type is used).
using UnityEngine;

public class GameEngineShopCategoryPanel : MonoBehaviour
{
}
