// Stand-in for the Unity engine: how the Player's typed commands reach a widget (a touch, typing, what it shows).
namespace StandIn
{
    /// <summary>A widget that the Player's `tap NAME` presses as a touch does.</summary>
    public interface ITappable { void Tap(); }
    /// <summary>A text field that the Player's `type NAME TEXT` fills.</summary>
    public interface ITypeable { void Type(string text); }
    /// <summary>A widget whose text the Player's `look` prints.</summary>
    public interface IShowsText { string ShownText { get; } }
}
