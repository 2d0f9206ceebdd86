public enum EventReason
{
}
