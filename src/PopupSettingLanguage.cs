/// <summary>
/// Popup whose four handlers each set GameManager's language to one fixed locale and then close the
/// popup; Start only runs the base Popup start.
/// </summary>
public class PopupSettingLanguage : Popup
{
    public override void Start ()
    {
        base.Start ();

    }

    public void OnEnglish ()
    {
        GameManager.Instance.SetLanguage (Locale.EN);
        Close ();
    }

    public void OnJap ()
    {
        GameManager.Instance.SetLanguage (Locale.JP);
        Close ();
    }

    public void OnKor ()
    {
        GameManager.Instance.SetLanguage (Locale.KR);
        Close ();
    }

    public void OnID ()
    {
        GameManager.Instance.SetLanguage (Locale.ID);
        Close ();
    }
}
