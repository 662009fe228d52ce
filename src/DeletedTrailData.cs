/// <summary>
/// Plain record of a removed trail: its name, end directions and colour.
/// </summary>
public class DeletedTrailData {
    public string name;
    public Model.TrailDirection from, to;
    public Model.SourceColor color;
}
