// Stand-in for the maker's framework: a collection of events in the title data. It renews every ResetHours
// (UTC) and may be locked by rules: a rank to reach or coins to own.
using System;
using System.Collections.Generic;

public class GameEnginePlayerAccountTitleDataEventCollection
{
    public class LockRule
    {
        public string Family;
        public int Value;
    }

    public string UniqueID;
    public string Name;
    public string Detail;
    public string Info;
    public bool Disabled;
    public bool New;
    public int ResetHours = 24;
    public List<LockRule> LockRules = new List<LockRule>();

    readonly DateTime loaded = DateTime.UtcNow;

    public string uniqueKey => UniqueID;

    // The last renewal before now, and the first one after the title data was read.
    public DateTime ResetLast => Reset(DateTime.UtcNow);
    public DateTime ResetNext => Reset(loaded).AddHours(ResetHours);

    DateTime Reset(DateTime time)
    {
        long period = TimeSpan.FromHours(ResetHours).Ticks;
        return new DateTime(time.Ticks / period * period, DateTimeKind.Utc);
    }

    public int GetTimeUntilExpiration(DateTime time, out string readable)
    {
        TimeSpan left = time - DateTime.UtcNow;
        readable = left.TotalDays >= 1 ? (int)left.TotalDays + "D " + left.Hours.ToString("00") + "H"
            : left.Hours.ToString("00") + ":" + left.Minutes.ToString("00") + ":" + left.Seconds.ToString("00");
        return (int)left.TotalSeconds;
    }

    // Expired: renewed since the title data was read, so its events are out of date until the next read.
    public bool HasExpired() => DateTime.UtcNow >= ResetNext;

    public bool HasJustExpired() => HasExpired();

    public bool IsDisabled() => Disabled;

    public bool IsNew() => New;

    public bool IsLocked(out LockRule lockRule)
    {
        var account = GameEngineSingleton<GameEnginePlayerAccountPlayFab>.Instance;
        foreach (LockRule rule in LockRules)
        {
            if ((rule.Family == "Rank" && account.userProfile.rank < rule.Value)
                || (rule.Family == "Coins" && account.GetVirtualCurrencyBalance("CN") < rule.Value))
            {
                lockRule = rule;
                return true;
            }
        }
        lockRule = null;
        return false;
    }

    // Renewed since the player last played it (SetPlayed).
    public bool IsNewerThanLastPlayedResetTime()
    {
        string played = GameEngineSingleton<GameEngineStorage>.Instance.plist.getString(uniqueKey + ".PlayedReset", null);
        return played != null && ResetLast.Ticks > long.Parse(played);
    }

    public void SetPlayed()
    {
        GameEngineSingleton<GameEngineStorage>.Instance.plist.setString(uniqueKey + ".PlayedReset", ResetLast.Ticks.ToString());
    }
}
