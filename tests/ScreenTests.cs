/*
 * Runs the screens and resources against Host, which stands in for the display, sound and input
 * and prints what they do. Each screen test selects a screen with Host.Screen, presses keys and
 * forces FAlpha so a fade finishes at once. It then checks NowPlaying, NextGame and the resource
 * pointers, and calls LoadRelease to free what the screen loaded. The wave test writes its own
 * small files, and the last test starts the whole program as a child process fed with input lines.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Xunit;

public unsafe class ScreenTests
{
    static void Frames(int n)
    {
        for (int i = 0; i < n; i++)
        {
            Module.GameLoop();
        }
    }

    [Fact]
    public void WaveReaderReadsRiffChunksAndRefusesOthers()
    {
        // The RIFF file has a one-byte junk chunk padded to even length, a 16-byte PCM fmt chunk
        // (mono, 8000 Hz, 8-bit) and a six-byte data chunk.
        var w = new BinaryWriter(File.Create("t.wav"));
        w.Write("RIFF".ToCharArray()); w.Write(46); w.Write("WAVE".ToCharArray());
        w.Write("junk".ToCharArray()); w.Write(1); w.Write((byte)9); w.Write((byte)0);
        w.Write("fmt ".ToCharArray()); w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(8000); w.Write((short)1); w.Write((short)8);
        w.Write("data".ToCharArray()); w.Write(6); w.Write(new byte[] { 1, 2, 3, 4, 5, 6 });
        w.Close();
        File.WriteAllText("t.txt", "not a RIFF file at all");
        CWaveSoundRead r;
        byte *buf = stackalloc byte[8];
        uint n;
        Module.WaveSoundRead_Construct(&r);
        fixed (byte *f = Module.Ansi("t.wav"))
        {
            Assert.Equal(0, Module.WaveSoundRead_Open(&r, (sbyte *)f));
        }
        // The reader's first field points to the format read from the file, with cbSize at 16 set
        // to 0.
        byte *fmt = *(byte **)&r;
        Assert.Equal((1, 8000, 0), (*(short *)fmt, *(int *)(fmt + 4), *(short *)(fmt + 16)));
        // Reading 4 of the 6 data bytes gives bytes 1-4; the next read returns the 2 that remain,
        // and the remaining count at 12 reaches 0.
        Module.WaveSoundRead_Read(&r, 4, buf, &n);
        Assert.Equal((4u, 4), (n, (int)buf[3]));
        Module.WaveSoundRead_Read(&r, 4, buf, &n);
        Assert.Equal((2u, 6, 0u), (n, (int)buf[1], *(uint *)((byte *)&r + 12)));
        // A non-RIFF file and a missing file both fail with the same code and leave the format
        // pointer null.
        foreach (string bad in new[] { "t.txt", "missing.wav" })
        {
            fixed (byte *f = Module.Ansi(bad))
            {
                Assert.Equal(-2147467259, Module.WaveSoundRead_Open(&r, (sbyte *)f));
            }
            Assert.True(*(void **)&r == null);
        }
        Module.WaveSoundRead_Destruct(&r);
    }

    [Fact]
    public void SoundEffectsJinglesAndBgm()
    {
        Host.Screen(0);
        // A loaded effect prints its size when played; slot 3 is empty, so PSound(3) prints
        // nothing.
        Module.lpSE[4] = Module.LoadWave("data/se4.wav");
        Assert.Equal("play 4 bytes\n", Host.Printed(() => Module.PSound(4)));
        Assert.Equal("", Host.Printed(() => Module.PSound(3)));
        Module.lpSE[4] = (IDirectSoundBuffer *)Module.Release(Module.lpSE[4]);
        Assert.Equal("play 4 bytes\n", Host.Printed(() => Module.LoadSound2(2)));
        Module.ReleaseSound2();
        Assert.True(Module.lpSound2 == null);
        Module.BGMFlg = 1;
        // With BGMFlg set, pause and release reach MCI once; the second pair prints nothing.
        Assert.Equal("mci pause BGM\nmci close BGM\n", Host.Printed(() => { Module.BGM_Pause(1); Module.BGM_Release(); }));
        Assert.Equal("", Host.Printed(() => { Module.BGM_Pause(1); Module.BGM_Release(); }));
    }

    [Fact]
    public void TexturesLoadWithTheDefaultSizeOrFail()
    {
        IDirect3DTexture9 *t = null, u = null;
        fixed (byte *f = Module.Ansi("data/title.bmp"), g = Module.Ansi("data/none.bmp"))
        {
            Module.LoadText(&t, (sbyte *)f, 0, 0, 0);
            // The present bitmap loads at the default size, while the missing one leaves its
            // pointer null.
            Module.LoadText2(&u, (sbyte *)g);
        }
        Assert.True(t != null && u == null);
        Module.Release(t);
    }

    [Fact]
    public void GameOverReplaysThePlayedStageOrGoesToTheTitle()
    {
        foreach (var (key, next) in new[] { ("z", 2), ("x", 0) })
        {
            // On game over, z chooses NextGame 2, the stage passed to Host.Screen, and x chooses
            // 0. Alpha 250 lets the key set the flag to -1, and alpha 0 lets the screen finish.
            Host.Screen(2);
            string shown = Host.Printed(() => Module.GameOverInit());
            Assert.Contains("texture data/gameover.bmp", shown);
            Host.Keys(key);
            Module.FAlpha = 250;
            Module.GameOverUpDate();
            Assert.Equal(-1, Module.GameOverFlg);
            Module.FAlpha = 0;
            Module.GameOverUpDate();
            Module.GameOverCheck();
            Assert.Equal((8, next), (Module.NowPlaying, Module.NextGame));
            Assert.True(Module.lpSound2 == null);
            Module.LoadRelease();
        }
    }

    [Fact]
    public void StageClearGoesOnOnlyFromStagesOneAndTwo()
    {
        // After z, stages 1 and 2 go on to 2 and 3; stage 3 gives -1, and x gives 0.
        foreach (var (stage, key, next) in new[] { (1, "z", 2), (2, "z", 3), (3, "z", -1), (3, "x", 0) })
        {
            Host.Screen((short)stage);
            Module.StageClearInit();
            Host.Keys(key);
            Module.FAlpha = 0;
            Module.StageClearUpDate();
            Assert.Equal(next, Module.StClearFlg);
            Module.StageClearCheck();
            Module.StageClearRelease();
        }
        Host.Screen(1);
        Module.PlayedStageSc = 1;
        // GameClearInit with PlayedStageSc 1 shows the all-clear picture, and z then leads to
        // NowPlaying 12.
        Assert.Contains("texture data/allclear.bmp", Host.Printed(() => Module.GameClearInit()));
        Host.Keys("z");
        Module.FAlpha = 0;
        Module.StageClearUpDate();
        Assert.Equal((12, -1), (Module.NowPlaying, Module.StClearFlg));
        Module.StageClearRelease();
        Module.LoadRelease();
    }

    [Fact]
    public void LoadingLoadsTheStageAndLeavingFreesIt()
    {
        Host.Screen(0);
        Module.TInit = 1;
        // 51 load steps bring stage 3 fully in: the boss mesh, the music and the background, with
        // no render texture.
        Module.SetLoadLoop(3);
        string shown = Host.Printed(() => { for (int i = 0; i < 51; i++) Module.LoadCheck(); });
        Assert.Contains("mesh data/boss3.x", shown);
        Assert.Contains("mci play BGM", shown);
        Assert.True(Module.NowPlaying == 3 && Module.lpRenderTex == null && Module.lpBoss[3] != null && Module.lpBg != null);
        // Load loop 0 frees every stage resource and moves to NowPlaying 8 with NextGame 0 and
        // music off.
        Module.SetLoadLoop(0);
        Assert.True(Module.lpMap == null && Module.lpMapChip == null && Module.lpBg == null && Module.lpBoss[3] == null
            && Module.lpGlobe == null && Module.lpExp == null && Module.lpEnemy == null && Module.lpWeapon == null);
        Assert.Equal((8, 0, 0), (Module.NowPlaying, Module.NextGame, Module.BGMFlg));
        Module.LoadRelease();
    }

    [Fact]
    public void TitleStartsTheGameOrTheRanking()
    {
        Host.Screen(0);
        Module.TInit = 0;
        // The first update loads the title and sets TInit; x frees it and asks for NextGame 5.
        Module.TitleUpDate();
        Assert.True(Module.TInit == 1 && Module.lpTitle != null);
        Host.Keys("x");
        Module.TitleUpDate();
        Assert.True(Module.TInit == 0 && Module.lpTitle == null);
        Assert.Equal((8, 5), (Module.NowPlaying, Module.NextGame));
        Module.LoadRelease();
    }

    [Fact]
    public void ScoreScreenLoadsAndLeavesForTheTitle()
    {
        Host.Screen(3);
        Assert.Contains("texture data/score.bmp", Host.Printed(() => Module.ScoreInit()));
        Assert.True(Module.NowPlaying == 4 && Module.lpScore != null && Module.lpSound2 != null);
        Module.ScoreEnd();
        Assert.True(Module.lpScore == null && Module.lpSound2 == null && Module.NextGame == 0);
        Module.LoadRelease();
    }

    [Fact]
    public void RankingDefaultsSortsSavesAndReloads()
    {
        // With no rank file, the table falls back to defaults topped by 10000, and SafeLoading
        // becomes -1.
        File.Delete("data/rank.dat");
        Host.Screen(5);
        Module.RankUp = 0;
        Module.RankUpDate();
        Assert.Equal((-1, 10000), (Module.SafeLoading, Ranks.Score(0)));
        fixed (RANKING *r = Module.Rank)
        {
            *(int *)((byte *)(r + 9) + 8) = 5500;
        }
        // Entry 9 is given 5500 and the table is saved. The reload after Data_Default returns
        // 6000, 5500, 5000 at indexes 4 to 6.
        Module.Data_Change();
        Module.Data_Default();
        Assert.Equal(0, Module.Data_Load());
        Assert.Equal((6000, 5500, 5000), (Ranks.Score(4), Ranks.Score(5), Ranks.Score(6)));
        // A 20-byte file is not ten 12-byte records, so loading it returns -1.
        File.WriteAllBytes("data/rank.dat", new byte[20]);
        Assert.Equal(-1, Module.Data_Load());
        var table = new MemoryStream();
        string lines = "draw data/rank.bmp\n";
        // Ten records of an 8-byte name and a score from 900 down to 891, which the render must
        // print in order as ranks 1 to 10.
        for (int i = 0; i < 10; i++)
        {
            table.Write(Encoding.ASCII.GetBytes("P" + i + "\0\0\0\0\0\0"), 0, 8);
            table.Write(BitConverter.GetBytes(900 - i), 0, 4);
            lines += "text " + (i + 1) + " P" + i + " " + (900 - i) + "\n";
        }
        File.WriteAllBytes("data/rank.dat", table.ToArray());
        Module.RankRelease();
        Module.RankUp = 0;
        Assert.EndsWith(lines, Host.Printed(() => { Module.RankUpDate(); Module.RankRender(); }));
        File.Delete("data/rank.dat");
        // Leaving with x frees the rank picture and returns to the title through NowPlaying 8.
        Host.Keys("x");
        Module.RankUpDate();
        Module.RankCheck();
        Assert.True(Module.lpRank == null && Module.NowPlaying == 8 && Module.NextGame == 0);
        Module.LoadRelease();
    }

    static string Run(string input)
    {
        // Starts the running executable again with the argument Game.exe, feeds the input to it,
        // and closes the input so end of input can be seen. It reads all the output and requires
        // exit code 0.
        var p = Process.Start(new ProcessStartInfo(Process.GetCurrentProcess().MainModule.FileName, "Game.exe")
        {
            UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true
        });
        p.StandardInput.Write(input);
        p.StandardInput.Close();
        string output = p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        Assert.Equal(0, p.ExitCode);
        return output;
    }

    [Fact]
    public void ProgramWalksTitleLoadingStageAndRanking()
    {
        string blank = new string('\n', 60);
        // Three blank lines and z leave the title for loading, which shows its picture and then
        // opens and plays bgm1; the stage reaches frame 64.
        string stage = Run("\n\n\nz\n" + blank);
        Assert.Matches("texture data/title.bmp\ndraw data/title.bmp\nframe 1\n(.*\n)*texture data/load.bmp\n(frame .*\n)*draw data/load.bmp\n", stage);
        Assert.Matches("draw data/load.bmp\n(.*\n)*mci open data/bgm1.wav.*\nmci play BGM\n", stage);
        Assert.Contains("frame 64\n", stage);
        // x on the title opens the ranking with the default table, from 10000 down to 1000; the
        // second x returns to the title.
        string rank = Run("\nx\n" + blank + "x\n" + blank);
        Assert.Matches("texture data/rank.bmp\ndraw data/rank.bmp\ntext 1 --- 10000\n(text .* --- .*\n){8}text 10 --- 1000\nframe", rank);
        Assert.Matches("texture data/rank.bmp\n(.*\n)*texture data/title.bmp\n", rank);
    }
}
