/*
 * A song-list entry that shows one fish's name, description, head icon, difficulty stars and
 * best-rank icon. SetData binds a FishTemp and loads the bgm config for its first difficulty.
 * ChangeLevel switches to another entry of fishingBgmId, resizes the star list and refreshes the
 * rank icon through setHistoryData. The star renderer reads bgmTemp, so bgmTemp is assigned before
 * numItems changes.
 */
using System;

using FairyGUI;
using UnityEngine;

using DG.Tweening;
using SimpleJson;

namespace Game
{
    public class SelectItem: GButton
    {

        GList starList;
        GTextField songNameText;
        GLoader scoreLevelLoader;
        public FishTemp fishTemp;
        FishingBgmTemp bgmTemp;
        GTextField singerNameText;
        GLoader fishLoader;
        HandBookData handdata;

        public SelectItem()
        {

        }

        public override void ConstructFromXML(FairyGUI.Utils.XML xml)
        {
            base.ConstructFromXML(xml);
            starList                = GetChild("starList").asList;
            songNameText            = GetChild("songNameText").asTextField;
            singerNameText          = GetChild("singerName").asTextField;
            scoreLevelLoader        = GetChild("scoreLevelLoader").asLoader;
            fishLoader              = GetChild("headLoader").asLoader;

            scoreLevelLoader.url    = string.Empty;

            starList.itemRenderer   = renderStarList;
            blendMode               = BlendMode.Normal;
            // Batching is on, which is why SelectPanel calls InvalidateBatchingState after
            // changing items.
            fairyBatching           = true;
            scoreLevelLoader.url    = string.Empty;
        }


        void renderStarList(int index,GObject obj)
        {
           
            StarItem item = (StarItem)obj;
            // Each star receives its own index and the level; StarItem decides whether it is drawn
            // full or half.
            item.SetData(index, bgmTemp.fishingLevel);
        }

        public void SetData(FishTemp temp)
        {
            fishTemp                = temp;
            bgmTemp                 = AppMain.Inst.ConfigMgr.FishingBgmConfig.Get(temp.fishingBgmId[0]);

            songNameText.text       = temp.name;
            singerNameText.text     = temp.desc;

            // One star per two levels, rounded up: level 5 gives (5 + 1) / 2 = 3 stars, level 4
            // gives 2.
            starList.numItems       = (bgmTemp.fishingLevel+1) / 2;
            fishLoader.url          = "Image/FishHead/"+fishTemp.icon;
        }

        void setHistoryData(int hard)
        {
            scoreLevelLoader.url = string.Empty;
            // A fish with a nonzero openNeed that is missing from the player's FishList keeps an
            // empty rank icon.
            if (fishTemp.openNeed != 0 && !GlobalData.Player.FishList.Contains(fishTemp.id))
            {
                return;
            }

            // hard indexes fishingBgmId, so the record is looked up by the bgm id of that
            // difficulty.
            handdata = GlobalData.Player.HomeData.GetFishHandBookById(fishTemp.fishingBgmId[hard]);

            // No record, or a zero best score, leaves the rank icon empty.
            if (handdata == null || handdata.maxScore == 0)
            {
                return;
            }
                 
            // The record's level selects the rank image.
            scoreLevelLoader.url = "Image/QteLevel/jiesuan_"+handdata.level;
        }

        public void ChangeLevel(int levelindex)
        {
            // An index past the last difficulty is ignored, and the current bgm and stars stay as
            // they are.
            if (levelindex >= fishTemp.fishingBgmId.Length)
            {
                return;
            }

            bgmTemp                 = AppMain.Inst.ConfigMgr.FishingBgmConfig.Get(fishTemp.fishingBgmId[levelindex]);

            starList.numItems       = (bgmTemp.fishingLevel + 1) / 2;
            setHistoryData(levelindex);
        }


    }
}
