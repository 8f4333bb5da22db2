/*
 * Walks from the title screen into song select. It checks the version label, the title and preview
 * music cues, the banner ad count, the song list's contents, the looping preview, the guide image
 * and song navigation. Every check follows one click sequence that starts from GameRun's Start.
 */
using Ads;
using FairyGUI;
using Game;
using UnityEngine;
using Xunit;
using static Tests.GameRun;

namespace Tests
{
    public class TitleAndSelectTests
    {
        [Fact]
        public void TitleLeadsToSongSelectWithPreviewAndGuide()
        {
            Start();
            Assert.Equal(Application.version, Text("StartPanel/versionText"));
            Assert.True(Logged("music 1"));
            // Resetting the counter makes the later assertion count only the banner shown on
            // entering song select.
            AdService.Banners = 0;

            Do("click StartPanel/bgLoader");
            Assert.Null(Program.Find("StartPanel"));
            Get<GButton>("MenuPanel/pauseBtn");
            var list = Get<GList>("SelectPanel/n0");
            Assert.Equal(3, list.numItems);
            Assert.Equal("Coral Waltz", Text("SelectPanel/n0/1/songNameText"));
            Assert.Equal("Image/FishHead/fish_2", Get<GLoader>("SelectPanel/n0/1/headLoader").url);
            Assert.Equal(2, Get<GList>("SelectPanel/n0/0/starList").numItems);
            // The first song has two stars, and the second star's c1 is set to 1.
            Assert.Equal(1, Get<GList>("SelectPanel/n0/0/starList").GetChildAt(1).asCom.GetController("c1").selectedIndex);
            Assert.Equal(0, list.selectedIndex);
            Assert.True(Logged("music 2"));
            Assert.Equal(1, AdService.Banners);
            Assert.NotNull(Program.Find("SelectPanel/guideImg"));

            // The preview of the first song starts at previewMusic[0] and loops back from [1].
            Assert.Equal(10f, AppMain.Inst.SoundMgr.GetBGPlayTime(), 1);
            Do("wait 10.5");
            Assert.InRange(AppMain.Inst.SoundMgr.GetBGPlayTime(), 10f, 11f);

            // With three songs, three presses of next go 0→1→2→2, so the selection stops at the
            // last song rather than wrapping.
            Do("click SelectPanel/guideImg", "click SelectPanel/nextSongBtn", "click SelectPanel/nextSongBtn", "click SelectPanel/nextSongBtn");
            Assert.Null(Program.Find("SelectPanel/guideImg"));
            Assert.Equal(2, list.selectedIndex);
            Assert.True(Logged("music 5"));
            // From song 0, pressing previous leaves the selection at 0.
            Do("click SelectPanel/n0/0", "click SelectPanel/preSongBtn");
            Assert.Equal(0, list.selectedIndex);
            Do("click SelectPanel/tipBtn");
            Assert.NotNull(Program.Find("SelectPanel/guideImg"));
            Assert.Equal(0, Engine.ErrorCount);
        }
    }
}
