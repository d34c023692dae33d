using System;
using System.IO;
using System.Linq;
using Android.App;
using Android.Views;
using Android.Widget;
using Device;
using Mono.Data.Sqlite;
using Plugin.InAppBilling;
using Xunit;
using amaster.Dataconnection;
using amaster.dataLayer;
using amaster.Services;

// The app keeps its state in statics: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test boots the app on its own data folder and drives it with the same commands a user types
/// at the phone.
/// </summary>
public class JobTests
{
    /// <summary>
    /// xUnit makes a new instance for every test, so each test starts with an empty folder and a
    /// new database.
    /// </summary>
    readonly string data = Directory.CreateTempSubdirectory("amaster").FullName;

    public JobTests() => Phone.Boot(data);

    static void Run(params string[] commands)
    {
        foreach (string command in commands)
            Assert.Equal("", Phone.Do(command));
    }

    static Activity Top => Activity.Stack.Last();
    static T View<T>(string name) where T : View => (T)Top.Views.Find(v => v.Name == name);
    static string Row(int i) => ((TextView)View<ListView>("list").Adapter.GetView(i, null, null)).Text;
    /// <summary>
    /// Single throws if the setting is missing or stored twice.
    /// </summary>
    static string Config(string name) => new dataconn().fillConfigFromDB().Single(x => x.megnevezes == name).ertek;

    object Sql(string sql, params object[] values)
    {
        // Opens the app's database file in the data folder, beside the app's own connection.
        using var conn = new SqliteConnection("Data Source=" + Path.Combine(data, "amaster.db3"));
        conn.Open();
        using var cmd = new SqliteCommand(sql, conn);
        foreach (object value in values) cmd.Parameters.Add(new SqliteParameter { Value = value });
        // Only the first column of the first row comes back; SQLite counts arrive as long, hence
        // 4L and 1L.
        return cmd.ExecuteScalar();
    }

    [Fact]
    public void StartUp()
    {
        string screen = Phone.Screen();
        Assert.Contains("lezaroStautsz TextView \"A zár fel van oldva\"", screen);
        Assert.Contains("buyBtn Button \"Vásárlás  990 Ft\"", screen);
        Assert.Contains("permission asked and granted: android.permission.RECORD_AUDIO", screen);
        Assert.Contains("service running: AlertsService", screen);
        Assert.Equal(4L, Sql("SELECT COUNT(*) FROM sqlite_master WHERE type = 'table' AND name IN ('ertesitesek', 'config', 'logok', 'sensorAdatok')"));
        // The seeded config values in the order fillConfigFromDB returns them; a new setting or a
        // changed default breaks this.
        Assert.Equal("w39gm23fk7dLkzhf N 0 N 10", string.Join(" ", new dataconn().fillConfigFromDB().Select(x => x.ertek)));

        // Rows 31 and 29 days old: after a restart only the newer one is left, so a boot drops
        // sensor rows older than 30 days.
        Sql("INSERT INTO sensorAdatok (datum) VALUES (?), (?)", DateTime.Now.AddDays(-31), DateTime.Now.AddDays(-29));
        Phone.Boot(data);
        Assert.Equal(1L, Sql("SELECT COUNT(*) FROM sensorAdatok WHERE datum > ?", DateTime.Now.AddDays(-30)));
        Assert.Equal(1L, Sql("SELECT COUNT(*) FROM sensorAdatok"));

        Run("tap newsBtn");
        Assert.Contains("opened outside the app: https://memory-news.example/", Phone.Screen());
        Assert.StartsWith("error", Phone.Do("tap nosuch"));
    }

    [Fact]
    public void Settings()
    {
        Run("tap configBtn", "tap cbLezaras", "type etErtesitesElott 3", "tap btnMentes", "tap configBtn");
        Assert.True(View<CheckBox>("cbLezaras").Checked);
        Assert.Equal("3", View<EditText>("etErtesitesElott").Text);
        // A numeric field refuses letters and keeps its saved value, here the default 10.
        Assert.StartsWith("error", Phone.Do("type etReakcioHossz abc"));
        Assert.Equal("10", View<EditText>("etReakcioHossz").Text);

        Phone.Boot(data);
        Assert.Equal("A zár be van kapcsolva", View<TextView>("lezaroStautsz").Text);
        Assert.Equal("I", Config("LEZARAS_HASZNALATA"));
    }

    [Fact]
    public void PinLock()
    {
        // Written straight to the database before the boot, so the app starts locked.
        new dataconn().insertWithDelConfigToDB(new globalVars.configSor { megnevezes = "LEZARAS_HASZNALATA", ertek = "I" });
        Phone.Boot(data);

        // A wrong PIN keeps PinActivity on top and shows a toast.
        Run("tap alertsBtn", "type pinText 1111", "tap btnPinOk");
        Assert.IsType<amaster.PinActivity>(Top);
        Assert.Contains("toast: Hibás PIN-kód", Phone.Screen());

        Run("type pinText 4321", "tap btnPinOk");
        Assert.Equal("A zár fel van oldva", View<TextView>("lezaroStautsz").Text);
        Run("tap alertsBtn");
        Assert.IsType<amaster.AlertsActivity>(Top);
    }

    [Fact]
    public void Alerts()
    {
        Run("tap alertsBtn", "tap btnujErtesites", "type etMegnevezes Gyógyszer", "tap btnIdo", "time 07:30", "tap hetfo", "tap pentek", "tap btnMentes");
        Assert.Equal("07:30 Gyógyszer Hétfő Péntek", Row(0));

        Phone.Boot(data);
        // After a restart, editing the saved alert changes its row in place; the days not touched
        // stay set.
        Run("tap alertsBtn", "row list 0", "type etMegnevezes Vitamin", "tap btnIdo", "time 08:15", "tap btnMentes");
        Assert.Equal(1, View<ListView>("list").Count);
        Assert.Equal("08:15 Vitamin Hétfő Péntek", Row(0));

        // Without a purchase, a second alert gives a dialog and stays on the list screen.
        Run("tap btnujErtesites");
        Assert.IsType<amaster.AlertsActivity>(Top);
        Assert.IsType<AlertDialog>(Dialog.Open);
        // Deleting removes the row, the database entry and the scheduled alarm.
        Run("ok", "row list 0", "tap btnTorles");
        Assert.Equal(0, View<ListView>("list").Count);
        Assert.Empty(new dataconn().fillErtesitesekFromDB());
        Assert.Empty(AlarmManager.Alarms);
    }

    [Fact]
    public void Memories()
    {
        // Each pass first deletes what the last pass saved, so Single finds exactly one entry.
        foreach (var (button, tipus) in new[] { ("btnujEmlek", 2), ("btnujIsmetles", 3), ("btnujHeti", 4) })
        {
            Run("tap memoBtn");
            if (View<ListView>("list").Count > 0) Run("row list 0", "tap btnTorles");
            // The second tap on the same button checks that one entry is the limit without a
            // purchase.
            Run("tap " + button, "type etMegnevezes Dal", "type etUrl /zene.mp3", "tap btnIdo", "time 18:00", "tap vasarnap", "tap btnMentes", "tap " + button);
            Assert.IsType<AlertDialog>(Dialog.Open);
            Run("ok", "row list 0");
            Assert.Equal("/zene.mp3", View<EditText>("etUrl").Text);
            Run("type etMegnevezes Nóta", "tap btnMentes", "back");
            var ert = new dataconn().fillErtesitesekFromDB().Single();
            Assert.Equal((tipus, "Nóta", "/zene.mp3"), (ert.tipus, ert.megnevezes, ert.url));
        }
        // None of these entries show in the alerts list.
        Run("tap alertsBtn");
        Assert.Equal(0, View<ListView>("list").Count);
    }

    [Fact]
    public void FixedMessages()
    {
        string fix2 = Path.Combine(data, "fix2.3gpp");
        Run("tap fixBtn");
        Assert.Equal("Ebéd (nincs felvétel)", Row(0));

        Run("row list 0");
        // Erasing is disabled until there is a take.
        Assert.False(View<Button>("btn_ers").Enabled);
        // Leaving mid-take or mid-replay brings the screen back idle, the take kept.
        Run("tap btn_rec", "start LogsActivity", "back", "tap btn_ers", "start LogsActivity", "back");
        Assert.Contains("playing", Phone.Screen());
        Assert.True(View<Button>("btn_rec").Enabled && View<Button>("btn_ers").Enabled && !View<Button>("btn_stop").Enabled);
        // The stub player reports completion after a second; waiting two lets it arrive and
        // re-enable the buttons.
        Run("tap btn_rec", "tap btn_stop", "tap btn_ers", "wait 2");
        Assert.True(View<Button>("btn_rec").Enabled && View<Button>("btn_ers").Enabled);
        Run("tap btn_ren");
        Assert.Equal("Ebéd (van felvétel)", Row(0));
        Assert.True(File.Exists(fix2));

        Run("row list 0", "tap btn_ers", "tap btn_tor");
        Assert.Contains("toast: A felvétel törölve", Phone.Screen());
        // Saving after the delete, or with nothing recorded, keeps none.
        Run("row list 0", "tap btn_ren", "row list 1", "tap btn_ren");
        Assert.False(File.Exists(fix2));
        Assert.Equal("Ebéd (nincs felvétel)", Row(0));
        Assert.Equal("Ma nem jönnek (nincs felvétel)", Row(1));
    }

    [Fact]
    public void AlarmsReachTheirScreensAndTheLog()
    {
        Type[] screens = { typeof(amaster.AlertActivity), typeof(amaster.PlayMusicActivity), typeof(amaster.VideoViewActivity), typeof(amaster.PlayPicActivity) };
        for (int tipus = 1; tipus <= 4; tipus++)
        {
            File.WriteAllText(Path.Combine(data, "fajl" + tipus), "");
            // Each alert is 1 to 4 hours ahead, so the boot schedules all four; the files exist
            // because the players need an existing file.
            new dataconn().insertErtesitesToDB(new globalVars.ismetlodoErtesites { megnevezes = "E" + tipus, tipus = tipus, url = Path.Combine(data, "fajl" + tipus), datum = DateTime.Now.AddHours(tipus) });
        }
        Phone.Boot(data);
        Assert.Equal(4, AlarmManager.Alarms.Count);

        for (int tipus = 1; tipus <= 4; tipus++)
        {
            // Fires the alarm's intent at once instead of waiting for its time.
            AlarmManager.Alarms.Find(a => a.Operation.Intent.GetIntExtra("tipus", 0) == tipus).Operation.Send();
            Phone.Wait(0);
            Assert.IsType(screens[tipus - 1], Top);
            Assert.Contains(tipus == 1 ? "E1" : Path.Combine(data, "fajl" + tipus), Phone.Screen());
            Run("tap btnBezar");
        }
        // Each screen writes one log row with its own tipus.
        Assert.Equal(new[] { 1, 2, 3, 4 }, new dataconn().fillLogokFromDB().Select(x => x.tipus).OrderBy(x => x));

        // With etErtesitesElott at 1, a type 1 alarm shows HivasActivity first and AlertActivity
        // after it; the 1.5 second wait covers the switch.
        Run("tap configBtn", "type etErtesitesElott 1", "tap btnMentes");
        AlarmManager.Alarms.Find(a => a.Operation.Intent.GetIntExtra("tipus", 0) == 1).Operation.Send();
        Phone.Wait(0);
        Assert.IsType<amaster.HivasActivity>(Top);
        Phone.Wait(1.5);
        Assert.IsType<amaster.AlertActivity>(Top);
        Assert.Equal("E1", View<TextView>("riasztasMegn").Text);
    }

    [Fact]
    public void NextDueRule()
    {
        // A Monday at noon; the date part of datum is ignored while a weekday is set.
        DateTime hetfoDel = new DateTime(2026, 12, 14, 12, 0, 0);
        var ert = new globalVars.ismetlodoErtesites { datum = new DateTime(2026, 1, 1, 8, 0, 0), szerda = true };
        // 8:00 on Wednesday gives the 16th.
        Assert.Equal(new DateTime(2026, 12, 16, 8, 0, 0), AlertsService.kovetkezoRiasztas(ert, hetfoDel));
        ert.szerda = false;
        ert.hetfo = true;
        // Monday 8:00 has passed at noon, so the next Monday, the 21st.
        Assert.Equal(new DateTime(2026, 12, 21, 8, 0, 0), AlertsService.kovetkezoRiasztas(ert, hetfoDel));
        ert.datum = new DateTime(2026, 1, 1, 13, 0, 0);
        // Monday 13:00 is still ahead, so the same day.
        Assert.Equal(new DateTime(2026, 12, 14, 13, 0, 0), AlertsService.kovetkezoRiasztas(ert, hetfoDel));
        ert.hetfo = false;
        // No weekday and a past datum: never due again.
        Assert.Null(AlertsService.kovetkezoRiasztas(ert, hetfoDel));
        ert.datum = hetfoDel.AddMinutes(1);
        // No weekday and a future datum: due at that moment.
        Assert.Equal(ert.datum, AlertsService.kovetkezoRiasztas(ert, hetfoDel));
    }

    [Fact]
    public void Purchase()
    {
        // Before paying, the buy tap changes nothing and a second alert is refused.
        Run("tap buyBtn", "tap alertsBtn", "tap btnujErtesites", "tap btnMentes", "tap btnujErtesites");
        Assert.IsType<AlertDialog>(Dialog.Open);
        Assert.Equal("w39gm23fk7dLkzhf", Config("MEGVEVE"));

        CrossInAppBilling.Current.AnswersPaid(true);
        try
        {
            Run("ok", "back", "tap buyBtn");
            Assert.Equal("w39gm33fk7dLkzhf", Config("MEGVEVE"));
            Phone.Boot(data);
            Assert.Equal(ViewStates.Gone, View<Button>("buyBtn").Visibility);
            Assert.True(globalVars.megvasarolva);
            Run("tap alertsBtn", "tap btnujErtesites");
            Assert.IsType<amaster.NewAlertActivity>(Top);
        }
        finally
        {
            // Restored even on failure, so later tests meet an unpaid store.
            CrossInAppBilling.Current.AnswersPaid(false);
        }
    }

    [Fact]
    public void WakeUp()
    {
        // Boot puts statics back to their first values, so this does not reach the next test.
        globalVars.wearStatus = 2;
        Run("tap configBtn", "tap cbEbredes", "type etReakcioHossz 1", "tap btnMentes", "start WakeUpActivity");
        Assert.Equal(WindowManagerFlags.KeepScreenOn | WindowManagerFlags.ShowWhenLocked | WindowManagerFlags.TurnScreenOn | WindowManagerFlags.DismissKeyguard, Top.Window.Flags);
        Assert.Equal("N", Config("EBREDESFIGYELES"));

        // With the reaction length at 1 second, after 1.5 seconds one type 7 log exists and names
        // a file in the data folder.
        Phone.Wait(1.5);
        var log = new dataconn().fillLogokFromDB().Single();
        Assert.Equal((7, "Ébredés reakció"), (log.tipus, log.megnevezes));
        Assert.True(File.Exists(Path.Combine(data, log.leiras)));
    }
}
