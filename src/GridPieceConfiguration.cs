/// <summary>
/// The saved state of one grid cell; its text form is the two values joined by the separator.
/// </summary>
public class GridPieceConfiguration {
    public bool ActivationState;
    public string TetrimoThatFillsName;
    string separator;

    public GridPieceConfiguration(string separator) {
        this.separator = separator;
    }

    public override string ToString() {
        return ActivationState + separator + TetrimoThatFillsName;
    }

    public void FromString(string text) {
        string[] values = text.Split(new string[] { separator }, 2, System.StringSplitOptions.None);
        ActivationState = bool.Parse(values[0]);
        TetrimoThatFillsName = values[1];
    }
}
