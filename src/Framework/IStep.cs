namespace Framework
{
    public interface IStep
    {
        bool IsAchieved();
    }
}
