public class ItemDefinition : GameEngineItemDefinition {
}
