/*
 * Holds a named colour source with a trail direction and a colour picked at random from red,
 * yellow and blue. The constructor and Randomize both draw a colour, and changes are broadcast
 * under the source's name.
 */
using UnityEngine;

[System.Serializable]
public class ColorSource
{
    public ColorSource(string name, Model.TrailDirection trailDirection) {
        Name = name;
        TrailDirection = trailDirection;
        Color = MathUtil.RandomGet(Model.SourceColor.Red, Model.SourceColor.Yellow, Model.SourceColor.Blue);
        Refresh();
    }

    public string Name {get; private set;}

    public Model.SourceColor Color {get; private set;}
    public Model.TrailDirection TrailDirection {get; private set;}

    public void Randomize()
    {
        // The new draw can equal the old colour; the event is sent either way.
        Color = MathUtil.RandomGet(Model.SourceColor.Red, Model.SourceColor.Yellow, Model.SourceColor.Blue);
        EventController.Instance.Dispatch(GameEventType.SourceColorChanged, Name, Color);
    }

    public void Refresh() {
        EventController.Instance.Dispatch(GameEventType.Refresh, Name, Color);
    }
}
