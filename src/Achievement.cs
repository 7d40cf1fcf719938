/*
 * Holds one achievement's unlock state, converts it to and from a dot-separated save string, and
 * reports unlocks to game services. Label and Description look up localized text by id and fall
 * back to a generated placeholder. TryUnlocking is the guarded entry point: it unlocks and reports
 * only when the achievement is still locked.
 */
using System.Text;

[System.Serializable]
public class Achievement : IAppendable
{
    public string Label
    {
        get
        {
            if (StringManager.Has("achiev_label_" + id))
                return StringManager.Get("achiev_label_" + id);
            else
                return "Achiev " + id;
        }
    }

    public string Description
    {
        get
        {
            if (StringManager.Has("achiev_desc_" + id))
                return StringManager.Get("achiev_desc_" + id);
            else
                return "Achiev " + id + " desc";
        }
    }

    private const char SaveSeparator = '.';
    public string id;
    public bool unlocked;
    public bool reportedToServices;

    public Achievement()
    {
    }

    /// <summary>
    /// Expects at least three parts, "id.unlocked.reported", and a flag is true only when its text
    /// is exactly "1". For example, "12.1.0" gives id 12, unlocked, not reported. A null or empty
    /// string leaves a default instance with no id.
    /// </summary>
    public Achievement(string loadString)
    {
        if (string.IsNullOrEmpty(loadString))
        {
            return;
        }

        var vals = loadString.Split(SaveSeparator);
        id = vals[0];
        unlocked = vals[1] == "1";
        reportedToServices = vals[2] == "1";
    }

    public StringBuilder AppendTo(StringBuilder builder)
    {
        builder.Append(id).Append(SaveSeparator);
        builder.Append(unlocked.ToBitString()).Append(SaveSeparator);
        builder.Append(reportedToServices.ToBitString());
        return builder;
    }

    public bool TryUnlocking()
    {
        if (unlocked == false)
        {
            Unlock();
            return true;
        }
        else
            return false;
    }

    public void Unlock()
    {
        unlocked = true;

        TryReportToGameServices();
    }

    /// <summary>
    /// Looks up the service-side id and reports it on every call, whether or not this achievement
    /// was reported before.
    /// </summary>
    public void TryReportToGameServices()
    {
        var bundleId = GameServices.GetAchieveBundleId(id);
        GameServices.ReportAchiev(bundleId);
    }
}
