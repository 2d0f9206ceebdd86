public enum GoalPosition
{
    Left,
    Right
}
