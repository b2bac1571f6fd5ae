// Stand-in for the dialog kit's yes/no dialog: it is held open until the host answers it
// (Answer), then calls the chosen delegate.
public static class SfStandardDialog
{
    public delegate void DialogEvent();

    public static bool IsOpen { get; private set; }
    public static string Title { get; private set; }
    public static string Text { get; private set; }
    public static string YesLabel { get; private set; }
    public static string NoLabel { get; private set; }
    static DialogEvent onYes;
    static DialogEvent onNo;

    public static void QuickShowDialogYesNo(string title, string text, string yes, string no, DialogEvent yesEvent, DialogEvent noEvent)
    {
        Title = title;
        Text = text;
        YesLabel = yes;
        NoLabel = no;
        onYes = yesEvent;
        onNo = noEvent;
        IsOpen = true;
    }

    /// <summary>
    /// The host's answer to the open dialog; false when none is open.
    /// </summary>
    public static bool Answer(bool yes)
    {
        if (!IsOpen)
        {
            return false;
        }
        IsOpen = false;
        DialogEvent chosen = yes ? onYes : onNo;
        if (chosen != null)
        {
            chosen();
        }
        return true;
    }
}
