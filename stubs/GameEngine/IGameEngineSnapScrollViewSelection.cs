// Stand-in for the maker's framework: the host of a snap scroll view tells which of its nodes is selected.
public interface IGameEngineSnapScrollViewSelection
{
    int GameEngineSnapScrollViewGetSelectedIndex(GameEngineSnapScrollView snapScrollView);
}
