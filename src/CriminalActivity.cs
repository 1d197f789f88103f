/// <summary>
/// Kinds of criminal act, from none through fight and robbery to murder.
/// </summary>
public enum CriminalActivity
{
    None,
    Fight,
    Robbery,
    Murder
}
