/*
 * Sends a friend recommendation to a web service in one blocking call. SetRecommendation and
 * SetTextId store the request's fixed values in static fields, and SendRecommendation refuses to
 * run until a text id has been stored. It checks the addresses, joins the fields into
 * newline-separated text, encrypts and encodes that with a fixed key, and sends it as a query
 * parameter. Only a reply of exactly "Y" counts as success, which WasSent then reports.
 */
namespace App.Friends
{
public static class RecommendMailer
  {
  private const string
    recommendUrl = "http://www.telrilia.example/cgi-bin/common/recommend/RecommendIG.cgi";
  private const string
    recommendKey = "RECOMMEND_KEY_PLACEHOLDER";

  /// <summary>
  /// Version and timestamp stored by SetRecommendation; they become the second and third lines of
  /// every request.
  /// </summary>
  private static GameAdCarousel.Game2 mFileVersion;
  private static float mSendTimestamp;
  private static string mUiTextTypeId;
  private static string mTypeKbyForApp;
  private static bool mInitialized;
  private static bool m_SentFriendEmail;

  public static void SetRecommendation(GameAdCarousel.Game2 iVersion, float iTimestamp)
    {
    mFileVersion = iVersion;
    mSendTimestamp = iTimestamp;
    }

  public static bool SetTextId(string iTextType,
                    string iTypingApp,
                    bool iHaveUpdate)
    {
    // A null or empty text id is rejected before any field changes, so an earlier valid setup
    // stays in place.
    if (global::App.StringExtensions.IsNullOrEmpty(iTextType))
      {
      global::App.Log2.Error("No text id.");
      return false;
      }

    mUiTextTypeId = iTextType;
    mTypeKbyForApp = iTypingApp;
    mInitialized = iHaveUpdate;

    return true;
    }

  /// <summary>
  /// Blocks until the server answers. Returns false on missing setup, an invalid recipient, an
  /// empty encoded payload, no reply, or any reply other than "Y".
  /// </summary>
  public static bool SendRecommendation(string iFromUsername,
                      string iFromEmail,
                      string iToEmail,
                      string iRecommendation,
                      string iFriendsUsername,
                      string iMessage)
    {
    if (global::App.StringExtensions.IsNullOrEmpty(mUiTextTypeId))
      {
      global::App.Log2.ReportNotSetup(null);
      return false;
      }

    if(!global::App.DesktopHelper.IsValidEmail(iToEmail , -1))
      {
      global::App.Log2.Error("To email is not valid.");
      return false;
      }

    // An invalid sender address is not fatal: it is dropped and its line in the request is left
    // empty.
    if (global::App.StringExtensions.IsNotNullOrEmpty(iFromEmail) &&
        !global::App.DesktopHelper.IsValidEmail(iFromEmail , -1))
      {
      global::App.Log2.Warn("From email is not valid.");
      iFromEmail = null;
      }

    string fromUsernameParam = "";

    // Carriage returns and line feeds become spaces so a name cannot add lines and shift the
    // fields after it.
    if (iFromUsername != null)
      {
      fromUsernameParam = iFromUsername.Replace("\r", " ").Replace("\n", " ");
      }

    string friendsUsernameParam = "";

    if (iFriendsUsername != null)
      {
      friendsUsernameParam = iFriendsUsername.Replace("\r", " ").Replace("\n", " ");
      }

    // Field order is fixed: text id, version, timestamp with four decimals (12.5 gives 12.5000),
    // platform character, sender name, sender email, friend name, recipient, an empty line and the
    // message, each ended by a newline.
    var request = mUiTextTypeId + "\n" +
                  mFileVersion.ToString()        + "\n" +
                  mSendTimestamp.ToString("F4")  + "\n" +
                  global::App.PlatformDetector.GetPlatformCodeChar(false,
                                                                   false,
                                                                   false,
                                                                   false) + "\n" +
                  fromUsernameParam    + "\n" +
                  iFromEmail           + "\n" +
                  friendsUsernameParam + "\n" +
                  iToEmail             + "\n" +
                  "\n" +
                  iMessage + "\n";

    var processed = global::Hud.PayloadCodec.EncryptAndEncode(recommendKey,
                            global::Hud.ObjectCopier.ToAsciiBytes(request, true),
                            false);
    if (global::App.StringExtensions.IsNullOrEmpty(processed))
      {
      return false;
      }

    request = recommendUrl + "?data=" + processed;
    var serverAnswer = global::App.AsyncRunner.RunSync<string>(
                              () => global::Hud.WebHelper.DownloadStringAsync(request, 20.0d));

    if (global::App.StringExtensions.IsNullOrEmpty(serverAnswer))
      {
      global::App.Log2.Error("Could not connect to URL.");
      return false;
      }

    if(global::App.StringExtensions.EqualsNullSafe(serverAnswer, "Y") == false)
      {
      global::App.Log2.Error("Got unexpected result from web:");
      global::App.Log2.Error("--> " + serverAnswer);
      return false;
      }

    // Set only after a "Y" reply and never cleared in this class.
    m_SentFriendEmail = true;
    return true;
    } // SendRecommendation()

  // ---------------------------
  public static bool WasSent()
    {
    return m_SentFriendEmail;
    }

  public static void Reset()
    {
    }
  } // class RecommendMailer
}
