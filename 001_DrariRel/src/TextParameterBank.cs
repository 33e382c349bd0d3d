using I2.Loc;

/// <summary>
/// Values that localised texts fill in for their {[score]} and {[time]} parameters.
/// </summary>
public static class TextParameterBank
{
    public static int score;
    public static string time;

    static TextParameterBank()
    {
        LocalizationManager.ParamManagers.Add(new Parameters());
    }

    class Parameters : ILocalizationParamsManager
    {
        public string GetParameterValue(string param)
        {
            if (param == "score") return score.ToString();
            if (param == "time") return time;
            return null;
        }
    }
}
