/// <summary>
/// Leveled log lines through Logger, tagged with the sender's type name (none when it is null).
/// </summary>
public static class _Log
{
    public static void Info(object sender, string format, params object[] args)
    {
        Write("Info", sender, format, args);
    }

    public static void Error(object sender, string format, params object[] args)
    {
        Write("Error", sender, format, args);
    }

    private static void Write(string level, object sender, string format, object[] args)
    {
        string senderName = sender == null ? string.Empty : sender.GetType().Name;
        Logger.LogFormat("[" + level + "][" + senderName + "] " + format, args);
    }
}
