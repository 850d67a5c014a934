namespace Torravio.Win
{
    /// <summary>A container told when its form becomes the active one and when it stops being so.</summary>
    public interface IAXActivable
    {
        void Activate();

        void Deactivate();
    }
}
