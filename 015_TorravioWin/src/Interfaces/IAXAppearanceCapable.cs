namespace Torravio.Win.Interfaces
{
    /// <summary>An editor that redraws its appearance (colours, fonts) when its layout item asks it to.</summary>
    public interface IAXAppearanceCapable
    {
        void UpdateAppearance();
    }
}
