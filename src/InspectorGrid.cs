/// <summary>
/// One boolean per grid cell, row by row, left to right: the order of Grid.gridPieces.
/// </summary>
[System.Serializable]
public class InspectorGrid {
    public bool[] enabledBools;

    public bool[] GetEnabledBools() {
        return enabledBools;
    }
}
