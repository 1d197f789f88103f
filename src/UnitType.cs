/// <summary>
/// Unit type whose display name is the localized term for its nameLocFile value.
/// </summary>
public class UnitType : GameEntityType {

    public GameLocalisation nameLocFile;

    public UnitType() {
    }

    public string TranslatedName {
        get {
            return I2.Loc.ScriptLocalization.Get(this.nameLocFile.ToString(), false);
        }
    }
}
