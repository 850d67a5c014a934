/// <summary>
/// Lets a caller ask whether the property with a given name has changed.
/// </summary>
public interface IAxChangedPropertiesHolder
{
    bool IsPropertyChanged(string propertyName);
}
