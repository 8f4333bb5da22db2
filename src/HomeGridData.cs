/*
 * Holds home placement data, where each HomeGridData is a four-cell slot and HomeGridPos records
 * one placed item with its own cell mask. An item's sizeType picks which cells it covers, counted
 * as offsets from its base position. The same offset table appears in canAdd, calcItemGrids,
 * CheckItem and HomeGridPos, so a shape change must be made in all four. Placing an item removes
 * it from the player's HomeData.ItemList, and removing it puts it back. HomeMgr keeps the homes
 * and the fish handbook, HomeItemData loads its template lazily by id, and HomeMoveData carries
 * the source and target of a move.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// 格子数据
    /// </summary>
    [Serializable]
    public class HomeGridData
    {
        //当前格子上的物品
        public List<HomeGridPos> ItemList;
        //格子
        int[] itemGird = new int[4];

        /// <summary>
        /// A new slot has no placed items, and itemGird starts all zero, so every cell is free.
        /// </summary>
        public HomeGridData()
        {
            ItemList = new List<HomeGridPos>();
        }

        /// <summary>
        /// 增加一个物品
        /// </summary>
        /// <param name="item"></param>
        /// <param name="gridpos"></param>
        public void AddItem(HomeItemData item, int gridpos)
        {
            // A placement that fails canAdd is dropped silently, leaving both this slot and the
            // player's item list unchanged.
            if (!canAdd(item, gridpos))
            {
                return;
            }
            ItemList.Add(new HomeGridPos(item, gridpos));
            // The occupancy array is rebuilt from ItemList rather than patched, so it reflects the
            // new item before the next canAdd or CheckItem.
            calcItemGrids();
            // The placed item leaves the player's unplaced list; RemoveItem adds it back.
            GlobalData.Player.HomeData.ItemList.Remove(item);
        }

        /// <summary>
        /// 移除一个物品
        /// </summary>
        public void RemoveItem(HomeItemData item,int gridpos)
        {
            // A match needs both the item id and the base position, so two placements of the same
            // id at different positions are told apart.
            for (int i = 0; i < ItemList.Count; i++)
            {
                if (ItemList[i].ItemData.id == item.id && ItemList[i].pos == gridpos)
                {
                    ItemList.RemoveAt(i);
                }
            }
            // Recomputing after the removal frees the cells the removed placement covered.
            calcItemGrids();
            GlobalData.Player.HomeData.ItemList.Add(item);
        }

        /// <summary>
        /// 检测当前是否能存放
        /// </summary>
        private bool canAdd(HomeItemData item,int pos)
        {
            // Each sizeType names a set of cells offset from pos, the same as in calcItemGrids.
            // Type 1 covers pos, 2 covers pos and pos+1, 3 covers pos and pos+2, 4 through 7 cover
            // three cells, and 8 covers four. The item fits only if every covered cell is 0.
            // Example: with cells [0,0,1,1], a sizeType 2 item fits at pos 0 but not at pos 2.
            switch (item.Temp.sizeType)
            {
                case 1:
                    if (itemGird[pos] == 0)
                        return true;
                    break;
                case 2:
                    if (itemGird[pos] == 0 && itemGird[pos + 1] == 0)
                        return true;
                    break;
                case 3:
                    if (itemGird[pos] == 0 && itemGird[pos + 2] == 0)
                        return true;
                    break;
                case 4:
                    if (itemGird[pos] == 0 && itemGird[pos + 1] == 0 && itemGird[pos + 3] == 0)
                        return true;
                    break;
                case 5:
                    if (itemGird[pos] == 0 && itemGird[pos + 1] == 0 && itemGird[pos + 2] == 0)
                        return true;
                    break;
                case 6:
                    if (itemGird[pos] == 0 && itemGird[pos + 2] == 0 && itemGird[pos + 3] == 0)
                        return true;
                    break;
                case 7:
                    if (itemGird[pos + 1] == 0 && itemGird[pos + 2] == 0 && itemGird[pos + 3] == 0)
                        return true;
                    break;
                case 8:
                    if (itemGird[pos] == 0 && itemGird[pos + 1] == 0 && itemGird[pos + 2] == 0 && itemGird[pos + 3] == 0)
                        return true;
                    break;
                // An unknown sizeType never fits.
                default:
                    break;
            }
            return false;
        }

        /// <summary>
        /// 获取到可放置的位置
        /// </summary>
        public List<int> CheckItem(SpecialItemTemp item)
        {
            // Lists the base positions where the shape fits, testing only fixed anchor cells
            // rather than a cursor position. Single items may go in any free cell. Pairs go only
            // at 0 or 2 for sizeType 2, and only at 0 or 1 for sizeType 3. The three- and
            // four-cell shapes go only at base 0. Example: with cells [1,0,0,0], sizeType 1 gives
            // [1,2,3], sizeType 2 gives [2], sizeType 3 gives [1] and sizeType 5 gives an empty
            // list.
            List<int> pos = new List<int>();
            switch (item.sizeType)
            {
                case 1:
                    for (int i = 0; i < itemGird.Length; i++)
                    {
                        if (itemGird[i] == 0)
                        {
                            pos.Add(i);
                        }
                    }
                    break;
                case 2:
                    if (itemGird[0] == 0 && itemGird[1] == 0)
                    {
                        pos.Add(0);
                    }
                    if (itemGird[2] == 0 && itemGird[3] == 0)
                    {
                        pos.Add(2);
                    }
                    break;
                case 3:
                    if (itemGird[0] == 0 && itemGird[2] == 0)
                    {
                        pos.Add(0);
                    }
                    if (itemGird[1] == 0 && itemGird[3] == 0)
                    {
                        pos.Add(1);
                    }
                    break;
                case 4:
                    // Shapes 4 to 7 each leave out one cell: 4 skips cell 2, 5 skips 3, 6 skips 1
                    // and 7 skips 0. Each is listed at base 0, as in calcItemGrids, where sizeType
                    // 7 still uses offsets 1 to 3 from that base.
                    if (itemGird[0] == 0 && itemGird[1] == 0 && itemGird[3] == 0)
                    {
                        pos.Add(0);
                    }
                    break;
                case 5:
                    if (itemGird[0] == 0 && itemGird[1] == 0 && itemGird[2] == 0)
                    {
                        pos.Add(0);
                    }
                    break;
                case 6:
                    if (itemGird[0] == 0 && itemGird[2] == 0 && itemGird[3] == 0)
                    {
                        pos.Add(0);
                    }
                    break;
                case 7:
                    if (itemGird[1] == 0 && itemGird[2] == 0 && itemGird[3] == 0)
                    {
                        pos.Add(0);
                    }
                    break;
                case 8:
                    //全包围
                    bool used = false;
                    // This amounts to requiring all four cells to be 0; any used cell blocks the
                    // full-size shape.
                    for (int i = 0; i < itemGird.Length; i++)
                    {
                        if (itemGird[i] != 0)
                        {
                            used = true;
                        }
                    }
                    if (!used)
                    {
                        pos.Add(0);
                    }
                    break;
                default:
                    break;
            }
            return pos;
        }

        /// <summary>
        /// 计算占位
        /// </summary>
        void calcItemGrids()
        {
            // itemGird holds one entry per cell, 1 when a placed item covers it and 0 when free.
            // It is replaced and refilled from ItemList on each call, so it never keeps cells from
            // removed items.
            itemGird = new int[4];
            int shape = 0;
            foreach (HomeGridPos item in ItemList)
            {
                // These offsets must stay in step with canAdd, CheckItem and
                // HomeGridPos.changeGrid. Example: a sizeType 6 item at pos 0 marks cells 0, 2 and
                // 3.
                shape = item.ItemData.Temp.sizeType;
                switch (shape)
                {
                    case 1:
                        changeGrid(item.pos);
                        break;
                    case 2:
                        changeGrid(item.pos);
                        changeGrid(item.pos + 1);
                        break;
                    case 3:
                        changeGrid(item.pos);
                        changeGrid(item.pos + 2);
                        break;
                    case 4:
                        changeGrid(item.pos);
                        changeGrid(item.pos + 1);
                        changeGrid(item.pos + 3);
                        break;
                    case 5:
                        changeGrid(item.pos);
                        changeGrid(item.pos + 1);
                        changeGrid(item.pos + 2);
                        break;
                    case 6:
                        changeGrid(item.pos);
                        changeGrid(item.pos + 2);
                        changeGrid(item.pos + 3);
                        break;
                    case 7:
                        changeGrid(item.pos + 1);
                        changeGrid(item.pos + 2);
                        changeGrid(item.pos + 3);
                        break;
                    case 8:
                        changeGrid(item.pos);
                        changeGrid(item.pos + 1);
                        changeGrid(item.pos + 2);
                        changeGrid(item.pos + 3);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// 改变格子的值
        /// </summary>
        void changeGrid(int index)
        {
            if (index >= itemGird.Length)
            {
                Debug.Log("HomeGridData changeGrid length error");
            }
            // A cell that is already 1 stays 1 and is only logged, so the array records occupancy,
            // not how many items overlap.
            if (itemGird[index] == 0)
            {
                itemGird[index] = 1;
            }
            else
            {
                Debug.Log("HomeGridData changeGrid error repeat");
            }
        }

        /// <summary>
        /// 检测当前鼠标位置
        /// </summary>
        /// <param name="item"></param>
        public bool CheckIn(HomeItemData item, int pos)
        {
            // For shapes below 4, the hovered pos must be one of CheckItem's listed base
            // positions. For the larger shapes, which CheckItem only offers at base 0, any
            // non-empty list accepts whatever pos is passed. Example: with all cells free, a
            // sizeType 2 item passes at pos 2 but not at pos 1.
            List<int> canpos = CheckItem(item.Temp);
            if (item.Temp.sizeType < 4)
            {
                if (canpos.Contains(pos))
                {
                    return true;
                }
            }
            else if (canpos.Count != 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取到当前的格子索引
        /// </summary>
        public HomeGridPos GetItemByPos(int pos)
        {
            // A free cell returns null at once. Otherwise the first placement whose usegrid mask
            // covers that cell is returned, so pos may be any covered cell, not only a base
            // position.
            if (itemGird[pos] == 0)
                return null;
            for (int i = 0; i < ItemList.Count; i++)
            {
                if (ItemList[i].usegrid[pos] == 1)
                {
                    return ItemList[i];
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Records one placement: the item, its base cell, and usegrid, a four-entry mask of the cells
    /// it covers, built once in the constructor from the item's sizeType.
    /// </summary>
    [Serializable]
    public class HomeGridPos
    {
        public HomeItemData ItemData;
        public int pos;
        //矩阵
        public int[] usegrid;
        public HomeGridPos(HomeItemData item,int p)
        {
            ItemData = item;
            pos = p;
            changeGrid();
        }
        void changeGrid()
        {
            // This uses the same offset table as HomeGridData.calcItemGrids, so usegrid equals
            // this placement's share of the slot's occupancy. An unknown sizeType leaves the mask
            // all zero, so GetItemByPos can never return that placement.
            usegrid = new int[4];
            switch (ItemData.Temp.sizeType)
            {
                case 1:
                    usegrid[pos] = 1;
                    break;
                case 2:
                    usegrid[pos] = 1;
                    usegrid[pos + 1] = 1;
                    break;
                case 3:
                    usegrid[pos] = 1;
                    usegrid[pos + 2] = 1;
                    break;
                case 4:
                    usegrid[pos] = 1;
                    usegrid[pos + 1] = 1;
                    usegrid[pos + 3] = 1;
                    break;
                case 5:
                    usegrid[pos] = 1;
                    usegrid[pos + 1] = 1;
                    usegrid[pos + 2] = 1;
                    break;
                case 6:
                    usegrid[pos] = 1;
                    usegrid[pos + 2] = 1;
                    usegrid[pos + 3] = 1;
                    break;
                case 7:
                    usegrid[pos + 1] = 1;
                    usegrid[pos + 2] = 1;
                    usegrid[pos + 3] = 1;
                    break;
                case 8:
                    usegrid[pos] = 1;
                    usegrid[pos + 1] = 1;
                    usegrid[pos + 2] = 1;
                    usegrid[pos + 3] = 1;
                    break;
                default:
                    break;
            }
        }
    }


    /// <summary>
    /// 家园物品
    /// </summary>
    [Serializable]
    public class HomeItemData
    {
        /// <summary>
        /// Only id and time survive serialization; temp is marked NonSerialized and has to be
        /// fetched again from id.
        /// </summary>
        public int id;
        [NonSerialized]
        private SpecialItemTemp temp;
        public string time;

        public HomeItemData()
        {

        }

        public SpecialItemTemp Temp
        {
            get
            {
                if (temp == null)
                {
                    temp = AppMain.Inst.ConfigMgr.SpecialItemConfig.Get(id);
                }
                return temp;
            }
        }

        /// <summary>
        /// Temp loads the template lazily by id. The "U" format records the creation time as
        /// universal full date/time text.
        /// </summary>
        public HomeItemData CreateByTemp(int id)
        {
            // Fills in this instance and returns it, so the call can be chained after the
            // parameterless constructor.
            this.id = id;
            time = DateTime.Now.ToString("U");
            return this;
        }
    }

    /// <summary>
    /// Keeps every home keyed by home id, along with an item list, the handbook entries added by
    /// CheckFish and the id list of obtainable drops. A new manager already contains home 1.
    /// </summary>
    [Serializable]
    public class HomeMgr
    {
        //添加一个家园数据
        public Dictionary <int, HomeGridData[]> HomeDic;
        public List<HomeItemData> ItemList;
        //鱼类图鉴
        public List<HandBookData> HandBookList;
        //当前可以获取的掉落物品
        public List<int> CanGetItemIdList;

        public HomeMgr()
        {
            HomeDic = new Dictionary<int, HomeGridData[]>();
            ItemList = new List<HomeItemData>();
            HandBookList = new List<HandBookData>();
            CanGetItemIdList = new List<int>();
            initdata();
        }

        private void initdata()
        {
            //先默认加一个
            AddNewHome(1);
        }

        /// <summary>
        /// 插入一个家园
        /// </summary>
        public void AddNewHome(int index)
        {
            // Adding an existing home id is ignored, so the old slots and their placed items are
            // kept.
            if (HomeDic.ContainsKey(index))
            {
                return;
            }
            // Each home gets ten independent four-cell slots, which GetGridData addresses by index
            // 0 to 9.
            HomeGridData[] grids = new HomeGridData[10];
            for (int i = 0; i < grids.Length; i++)
            {
                grids[i] = new HomeGridData();
            }
            HomeDic.Add(index, grids);
        }

        /// <summary>
        /// 获取到
        /// </summary>
        public HomeGridData GetGridData(int homeid,int index)
        {
            // An unknown home id logs an error and yields null; index is used directly on the
            // ten-slot array.
            if (!HomeDic.ContainsKey(homeid))
            {
                UnityEngine.Debug.LogError("homeid error " + homeid);
                return null;
            }
            return HomeDic[homeid][index];
        }

        /// <summary>
        /// 获取到数据
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public HomeGridData[] GetHomeDatas(int index)
        {
            if (!HomeDic.ContainsKey(index))
            {
                Debug.LogError("HomeMgr GetHomeDatas error");
                return null;
            }
            return HomeDic[index];
        }

        /// <summary>
        /// 钓中来来来
        /// </summary>
        public void CheckFish(int fishid,int bgmid, int checkType, int score, int qtelevel,bool full)
        {
            // Finds the handbook entry whose bgmId matches bgmid, or creates and appends one when
            // none exists, and updates it with this catch through Check in both cases.
            bool have = false;
            HandBookData target = null;
            foreach (var item in HandBookList)
            {
                if (item.bgmId == bgmid)
                {
                    item.Check(checkType, score, qtelevel, full);
                    target = item;
                    have = true;
                    break;
                }
            }
            if (!have)
            {
                target = new HandBookData(bgmid);
                target.Check(checkType, score, qtelevel, full);
                HandBookList.Add(target);
            }
            //加判断
            if (target.maxScore == 0)
            {
                // The first argument to checkFishDrop is true only when the entry's maxScore is
                // still 0 after Check has applied this catch; fishid is passed either way.
                DropMgr.checkFishDrop(true,fishid);
            }
            else
            {
                DropMgr.checkFishDrop(false,fishid);
            }
        }

        /// <summary>
        /// 按照顺序来了啊
        /// </summary>
        public HandBookData GetFishHandBookByIndex(int index)
        {
            // Returns null when the list is missing or the index is past the end. Entries keep the
            // order in which CheckFish first added them.
            if (HandBookList == null || index >= HandBookList.Count)
            {
                return null;
            }
            return HandBookList[index];
        }

        /// <summary>
        /// 按照id获取图鉴中的数据
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public HandBookData GetFishHandBookById(int id)
        {
            if (HandBookList == null)
            {
                return null;
            }
            //慢操作，只有在初始化的时候才调
            foreach (var item in HandBookList)
            {
                // The match uses bgmId, the same key CheckFish uses when it creates entries.
                if (item.bgmId == id)
                {
                    return item;
                }
            }
            return null;
        }
    }


    /// <summary>
    /// 家园物品移动数据
    /// </summary>
    public class HomeMoveData
    {
        public HomeGridData griddata;
        public HomeGridPos gridpos;
        public int homeid;
        public int gridid;
        public HomeItemData Item;
        //来自背包还是家园格子
        public int sourType;
        //1,from package,2,from home

        public HomeMoveData(int st,HomeItemData item,HomeGridData grid = null, HomeGridPos pos = null, int hid = -1, int gid = -1)
        {
            // Only the source type and the item are required; the grid, placement, home id and
            // slot id default to null and -1 when not supplied.
            sourType = st;
            Item = item;
            griddata = grid;
            gridpos = pos;
            homeid = hid;
            gridid = gid;
        }
    }
}
