/*
 * Checks SaveCode by writing through one component and reading back with Load on a fresh one, so
 * every asserted value must have reached the save file or PlayerPrefs. Load stamps DataBaseVer 13.
 * A save marked version 12 is carried over with its values, while an unreadable one falls back to
 * defaults.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SaveTests : GameTest
{
    static SaveCode NewSave() => new GameObject("Code").AddComponent<SaveCode>();

    [Fact]
    public void ProgressIsReadBackByTheNextLoad()
    {
        var save = NewSave();
        save.Load(3);
        Assert.True(File.Exists(SavePath));
        Assert.Equal(13, PlayerPrefs.GetInt("DataBaseVer"));
        // 1000 is what a level with no recorded time reads.
        Assert.Equal(1000f, save.bestfinaltime);

        save.SaveLevelTime(3, 12.34f);
        // Skipping level 4 counts one skip and moves bestlevel to 5.
        save.SkipLevel(4);
        save.UnlockItem(7);
        // Per-player values land at the Globals.Player index, here 2.
        Globals.Player = 2;
        save.SaveChar("charHat", 5);
        save.SaveName("Ada");
        save.SaveInv(1);

        var next = NewSave();
        next.Load(3);
        Assert.Equal(12.34f, next.bestfinaltime);
        Assert.Equal(1, next.levelskipcount);
        Assert.Equal(5, next.bestlevel);
        Assert.Equal(1, next.clothes[7]);
        Assert.Equal(5, next.charHat[2]);
        Assert.Equal("Ada", next.names[2]);
        Assert.Equal(1, next.inv[2]);
    }

    [Fact]
    public void SpeedrunAndIronFellaTimesAreBankedAndBestKept()
    {
        var save = NewSave();
        save.Load(2);
        save.SaveCurrentLevel(10);
        save.ResetIF();
        Globals.SRlvlcount = 2;
        Globals.SRlvl = 1;
        // With SRlvlcount 2 the two level times add up to the final, 10 + 5 = 15, shown as
        // "15.00". The Iron Fella saves give 7 + 4 = 11.
        save.SaveSR(2, 10f);
        Globals.SRlvl = 2;
        save.SaveSR(3, 5f);
        Globals.IFlvlcount = 2;
        Globals.IFlvl = 1;
        save.SaveIF(2, 7f);
        Globals.IFlvl = 2;
        save.SaveIF(3, 4f);

        var next = NewSave();
        next.Load(2);
        Assert.Equal(15f, next.SR_special_time[0]);
        Assert.Equal(15f, next.SR_special_final[0]);
        Assert.Equal("15.00", next.SR_special_finalstring[0]);
        Assert.Equal(11f, next.IF_special_time[0]);
        Assert.Equal(11f, next.IF_special_final[0]);
        Assert.Equal("11.00", next.IF_special_finalstring[0]);
        Assert.Equal(4, next.IF_special_levelreached[0]);
    }

    [Fact]
    public void AnOlderSaveIsCarriedOver()
    {
        var save = NewSave();
        save.Load(3);
        save.SaveLevelTime(3, 20f);
        save.SkipLevel(6);
        save.UnlockItem(9);
        Globals.Player = 1;
        save.SaveChar("charShoes", 4);
        save.SaveName("Bo");
        save.SaveInv(1);
        // Marking the save as version 12 makes the next Load carry it over.
        PlayerPrefs.SetInt("DataBaseVer", 12);

        var updated = NewSave();
        updated.Load(3);
        Assert.Equal(13, PlayerPrefs.GetInt("DataBaseVer"));
        Assert.Equal(7, updated.bestlevel);
        Assert.Equal(1, updated.levelskipcount);
        Assert.Equal(1, updated.clothes[9]);
        Assert.Equal(4, updated.charShoes[1]);
        Assert.Equal("Bo", updated.names[1]);
        Assert.Equal(1, updated.inv[1]);

        var next = NewSave();
        next.Load(3);
        Assert.Equal(20f, next.bestfinaltime);
        Assert.Equal(7, next.bestlevel);

        // The file is made unreadable under an old version. The first Load after it is not
        // checked, and the one after that reads defaults (bestlevel 1) at version 13.
        File.WriteAllText(SavePath, "not a save");
        PlayerPrefs.SetInt("DataBaseVer", 12);
        NewSave().Load(3);
        var fresh = NewSave();
        fresh.Load(3);
        Assert.Equal(13, PlayerPrefs.GetInt("DataBaseVer"));
        Assert.Equal(1, fresh.bestlevel);
    }
}
