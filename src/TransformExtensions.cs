/// <summary>
/// Imported by ZENRIREN/TouchCursor.cs, which uses nothing from it.
/// </summary>
namespace TransformExtensions {
}
