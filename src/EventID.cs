public enum EventID
{
    Start,
    Completed
}
