/*
 * The song-selection screen. OnInit builds a sorted list of fish ids from FishConfig, renders one
 * SelectItem per id, wires the buttons, selects the first entry and attaches a Spine role model.
 * Clicking an entry records its fish and pushes the current level to every item. It then loops a
 * preview slice of that fish's music: PlayMusic seeks to the slice start, and OnUpdate replays
 * once the play time passes the slice end. The previous and next buttons simulate that click
 * through changeSelect. Go stops the music and opens LoadingPanel, whose immediate action destroys
 * this panel and enters fishing with the chosen fish and level.
 */
using System;
using System.Collections.Generic;
using FairyGUI;
using UnityEngine;
using DG.Tweening;
using Spine.Unity;
using SimpleJson;

namespace Game
{
    public class SelectPanel : BasePanel
    {
   
        GList songList;
        List<int> fishIdList;
        /// <summary>
        /// Preview slice in seconds: [start, end].
        /// </summary>
        float[] musicRange;
        bool isPlaying;

        int musicID;

        GButton nextSongBtn;
        GButton preSongBtn;

        NormalBtn goBtn;
        int levelIndex;

        FishTemp curFishTemp;
        GButton dealyBtn;
        /// <summary>
        /// Value written to GameConst.GameSpeedIndex each time a song is selected.
        /// </summary>
        int speedIndex = 3;

        SkeletonAnimation roleAnim;

        GGraph modelRoot;

        bool IsScroll;
        GButton tipBtn;
        int CurSongIndex;

        int[] levelTextIndex = new int[3] { 308, 309, 314 };
        GLoader guideImg;

        public SelectPanel()
        {
            PanelName = "SelectPanel";
            pkgName = "SelectPanel";
            objName = "SelectPanel";
            CreateUI();
        }

        protected override void OnInit()
        {
            base.OnInit();
            contentPane.MakeFullScreen();

            songList = contentPane.GetChild("n0").asList;
            songList.itemRenderer = renderSongList;
            songList.scrollItemToViewOnClick = true;
            songList.onClickItem.Add(clickSongListItem);
            buildFishList();

            nextSongBtn = contentPane.GetChild("nextSongBtn").asButton;
            preSongBtn = contentPane.GetChild("preSongBtn").asButton;

            nextSongBtn.onClick.Add(clickNextSong);
            preSongBtn.onClick.Add(clickPreSong);

            guideImg = contentPane.GetChild("guideImg").asLoader;
            guideImg.onClick.Add(clickGuide);

            modelRoot = contentPane.GetChild("modelRoot").asGraph;

            dealyBtn = contentPane.GetChild("dealyBtn").asButton;
            dealyBtn.onClick.Add(clickDealy);

            tipBtn = contentPane.GetChild("tipBtn").asButton;
            tipBtn.onClick.Add(clickTip);

         

            goBtn = contentPane.GetChild("goBtn").asCom as NormalBtn;
            goBtn.onClick.Add(clickGo);

            // Selecting the first entry during init also starts its preview music.
            changeSelect(0);
            setRoleModel();
        }

        protected override void DoShowAnimation()
        {
            UIUtils.ShowPanelAnim(this);
            base.DoShowAnimation();
        }

        protected override void DoHideAnimation()
        {
            UIUtils.HidePanelAnim(this);
        }

        protected override void OnShown()
        {
            base.OnShown();
            

            AppMain.Inst.AdMgr.ShowBaner();

            int roll = RandomUtil.Random(0, 10);

            // The interstitial shows only when the roll is below 3.
            if (roll < 3)
            {
                AppMain.Inst.AdMgr.ShowInterstitial();
            }

            // The guide appears automatically until IsFirst is set to 2.
            if (GameConst.IsFirst != 2)
            {
                showguide();
                GameConst.IsFirst = 2;
            }
                

        }

        protected override void OnHide()
        {
            base.OnHide();
            // Hiding also disposes the panel, and the Dispose override stops the background music.
            base.Dispose();
        }  

   

        protected override void setItemExtension()
        {
            base.setItemExtension();
            UIObjectFactory.SetPackageItemExtension(UIPackage.GetItemURL(pkgName, "SelectItem"), typeof(SelectItem));
            UIObjectFactory.SetPackageItemExtension(UIPackage.GetItemURL(pkgName, "star"), typeof(StarItem));

        }

        void renderSongList(int index, GObject obj)
        {
            SelectItem item = (SelectItem)obj;

            // The list index maps into fishIdList, so the rows follow ascending fish id after the
            // sort.
            item.SetData(AppMain.Inst.ConfigMgr.FishConfig.Get(fishIdList[index]));
        }

        void buildFishList()
        {
            fishIdList = new List<int>();
            
            var data = AppMain.Inst.ConfigMgr.FishConfig.Keys();

            foreach (var item in data)
            {
                fishIdList.Add(item);
            }

            fishIdList.Sort();

            songList.numItems = fishIdList.Count;
        }

        void clickSongListItem(EventContext ctx)
        {
         
            
            
            // ctx.data is the clicked item; changeSelect supplies the item itself when it fires
            // this event.
            SelectItem selectedItem = ctx.data as SelectItem;

            curFishTemp = selectedItem.fishTemp;


           
            ChangeLevel(levelIndex);

            FishingBgmTemp temp = AppMain.Inst.ConfigMgr.FishingBgmConfig.Get(curFishTemp.fishingBgmId[levelIndex]);

            // Reselecting a song with the same track while it plays does not restart the preview.
            // clickDealy sets musicID to -1 and isPlaying to false so the next selection always
            // restarts it.
            if (musicID == temp.musicID && isPlaying)
            {
                return;
            }
            // previewMusic is in milliseconds: {30000, 45000} becomes 30.0 to 45.0 seconds.
            musicRange = new float[] { temp.previewMusic[0] / 1000.0f, temp.previewMusic[1] / 1000.0f };
            musicID = temp.musicID;

             changeSpeed(speedIndex);
            RefreshItems();
            PlayMusic();
        }

        void stopMusic()
        {
            isPlaying = false;
            AppMain.Inst.SoundMgr.cacheBgVol = 0;
            AppMain.Inst.SoundMgr.StopBackGround();
        }

        void PlayMusic()
        {
            AppMain.Inst.SoundMgr.cacheBgVol = AppMain.Inst.SoundMgr.BgVol;
            AppMain.Inst.SoundMgr.PlayBackGroundById(musicID, true, false);
            AppMain.Inst.SoundMgr.SetBgPlayTime(musicRange[0]);
            isPlaying = true;
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
            if (!isPlaying)
            {
                return;
            }
            // Looping the slice: once the play time reaches the end, PlayMusic seeks back to
            // musicRange[0].
            if( AppMain.Inst.SoundMgr.GetBGPlayTime() >= musicRange[1])
            {
                PlayMusic();
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            AppMain.Inst.SoundMgr.StopBackGround();
        }

        public void ChangeLevel(int num)
        {
            levelIndex = num;

            RefreshItems();
        }

        void changeSpeed(int num)
        {
            GameConst.GameSpeedIndex = num;
            speedIndex = num;
        }

        void clickGo()
        {
            if (IsScroll)
                return;
           
                AppMain.Inst.SoundMgr.StopBackGround();

             // No deferred callback is given; createBuyu runs synchronously inside ShowLoading,
             // and the overlay then removes itself on its own timer.
             AppMain.Inst.ViewMgr.GetView<LoadingPanel>("LoadingPanel").ShowLoading(null, createBuyu);
        }

        void createBuyu()
        {
            AppMain.Inst.ViewMgr.GetView<SelectPanel>("SelectPanel").Distroy();
            // Uses the fish and difficulty chosen most recently.
            UIUtils.EnterBuyu(curFishTemp.id, levelIndex);
        }

        

        public void RefreshItems()
        {
           
            // Walks every child currently in the list and applies levelIndex to each.
            for(int count = songList.numChildren, i = 0; i < count; i ++)
            {
                SelectItem child = (SelectItem)songList.GetChildAt(i);

                child.ChangeLevel(levelIndex);
                // Needed because SelectItem enables fairyBatching, and its content just changed.
                child.InvalidateBatchingState();
            }
        }

        void clickPreSong()
        {
            // At the first entry, previous does nothing; at the last entry, next does nothing.
            if (songList.selectedIndex == 0)
            {
                return;
            }

            int index = songList.selectedIndex - 1;
            changeSelect(index);
            
        }

        void clickNextSong()
        {
            if (songList.selectedIndex == songList.numItems - 1)
            {
                return;
            }
            int index = songList.selectedIndex + 1;
            changeSelect(index);

        }

        void changeSelect(int index)
        {
            CurSongIndex = index;

            // Fires onClickItem with the item as data, so clickSongListItem runs as if the user
            // had clicked. The selection and scroll position are set afterwards.
            songList.onClickItem.Call(songList.GetChildAt(index).asButton);

            songList.selectedIndex = index;
            songList.ScrollToView(index,true);
        }

        void setRoleModel()
        {
            GameObject temp = AppMain.Inst.ModelMgr.CreateRoleModel(string.Empty);
            // The model is wrapped in a GoWrapper and hosted inside the modelRoot graph, then set
            // to its default Spine action.
            modelRoot.SetNativeObject(new GoWrapper(temp));
            roleAnim = temp.GetComponent<SkeletonAnimation>();

            SpineUtil.PlayAction(roleAnim,"fDefault");
        }

        void clickDealy()
        {
            DealyPanel panel = AppMain.Inst.ViewMgr.GetView<DealyPanel>("DealyPanel");

            // When DealyPanel hides, hideDealy reselects the current song.
            panel.ShowAndHideCb(hideDealy);

            musicID = -1;
            // These resets force that reselection to restart the preview music.
            isPlaying = false;
        }

        void hideDealy()
        {
            changeSelect(CurSongIndex);
        }

        void showguide()
        {
            guideImg.visible = true;
        }

        void clickGuide()
        {
            guideImg.visible = false;
        }

        void clickTip()
        {
            guideImg.visible = true;
        }
    }

  
}
