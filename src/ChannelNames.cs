/// <summary>
/// String names of the audio channels passed to AudioPlayer.Play.
/// </summary>
public class ChannelNames {
  public const string affected = "affected";
  public static string unaffected = "unaffected";
  public static string gui = "gui";
}
