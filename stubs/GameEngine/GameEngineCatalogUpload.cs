// Stand-in for the maker's framework: whether an item definition is pushed to the backend's catalog by its tooling.
public enum GameEngineCatalogUpload
{
    NoUpload,
    Upload,
}
