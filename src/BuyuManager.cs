/*
 * Lazily created singleton that runs one fishing round. Init loads the fish, scene, sounds,
 * effects, music config and speed, then builds the beat schedule. ReadyGo starts the music clock
 * and sets the flags that let Tick, called every frame, spawn elements once music time reaches
 * them. Touches go through ShowQteScore and QteTouchEnd, and what a touch does depends on
 * GameStatus. Loss of ship HP can end the round as a failure, and QteRoundOver ends it as a
 * success. Dispose tears everything down and clears the singleton.
 */
using UnityEngine;
using FairyGUI;
using System;
using System.Globalization;
using System.Collections.Generic;
using DG.Tweening;
using Spine;
using Spine.Unity;

namespace Game
{
	public class BuyuManager
	{
		private static BuyuManager _inst;

		public GameObject scene;
		/// <summary>
		/// Stays -1 until set; Init uses it to pick the fish config.
		/// </summary>
		public int FishId = -1;

        public RoleModel Rolemodel;
		public FishBuyuModel bigFishModel;

		/// <summary>
		/// Gates spawning in Tick apart from Gameing: pausing, failure and reaching the end of the
		/// music clear it, while music time keeps updating.
		/// </summary>
		private bool tickFlag;
		public bool Gameing;

		/// <summary>
		/// Seconds per half beat, set in CreateQteDataArray.
		/// </summary>
		public float timediff;
		/// <summary>
		/// Index into the fish's bgm id array, read by Init.
		/// </summary>
		public int hard;

		public FishData BigFishData;

		private ShipData shipdata;

		/// <summary>
		/// Set by setSpeed; LoadBeatData divides lead times by it.
		/// </summary>
		public float gameSpeed = 1;
		public BuyuManager () 
		{
		}

		/// <summary>
		/// Built on first access from ship config entry 10001.
		/// </summary>
		public ShipData Shipdata
		{
			get{
				if (shipdata == null)
				{
					shipdata = new ShipData().CreateByTemp( AppMain.Inst.ConfigMgr.ShipConfig.Get(10001));
				}

				return shipdata;
			}
		}

		public QteScoreMgr ScoreMgr;
		
		public float endTime;

		/// <summary>
		/// Seconds to wait before QteRoundOver runs; NormalEndShow also uses it.
		/// </summary>
		public float EndDealyTime = 0.5f;

		public static BuyuManager Inst
		{
			get {
				if (_inst == null)
				{
					_inst = new BuyuManager ();
				}
				return _inst;
			}
		}

		/// <summary>
		/// Order matters here. bgmTemp must be set before setSpeed and CreateQteDataArray, because
		/// both parse its BPM. CreateGameObjects must run before HitEffectMgr is built, because new
		/// effects are parented to scene.
		/// </summary>
		public void Init()
		{
			Debug.Log("init buyu " + FishId);
			BigFishData = createFishDataById(FishId);
			CreateGameObjects();
			preLoadSound();
			EffectMgr = new HitEffectMgr();
			bgmTemp = AppMain.Inst.ConfigMgr.FishingBgmConfig.Get(BigFishData.Temp.fishingBgmId[hard]);
			setSpeed(AppMain.Inst.ConfigMgr.GameConfig.Get(1).speed[GameConst.GameSpeedIndex]);
			CreateQteDataArray();
		}

		private void setSpeed(int speed)
		{
			// The BPM string is parsed culture-invariantly. For example, speed 120 at BPM 120
			// gives gameSpeed 1.
			float bpm = float.Parse(bgmTemp.musicBPM, CultureInfo.InvariantCulture);
			gameSpeed = speed / bpm;
		}

		public HitEffectMgr EffectMgr;

		public void BuyuExit()
		{
			if (AppMain.Inst.ViewMgr.CheckViewCreated("BuyuResumePanel"))
			{
				AppMain.Inst.ViewMgr.GetView<BuyuResumePanel>("BuyuResumePanel").Dispose();
			}
			Dispose();
			GlobalData.Player.PStatus = PlayerStatus.Home;
			AppMain.Inst.ViewMgr.GetView<SelectPanel>("SelectPanel").Show();
		}

		#region Game process

		/// <summary>
		/// Stops play, plays the death sequence and mutes the music, then shows the failure panel
		/// one second later through a one-shot timer that Dispose removes.
		/// </summary>
		private void PlayFailedAct()
		{
			Gameing = false;
			tickFlag = false;
			AppMain.Inst.SoundMgr.PlayEffectById(33);
			Rolemodel.PlayDead();
			AppMain.Inst.SoundMgr.FadeToMute();
			Timers.inst.Add(1, 1, BuyuFailed);
		}

		public void BuyuFailed(object o = null)
		{
			JiesuanPanel jspanel = AppMain.Inst.ViewMgr.GetView<JiesuanPanel>("JiesuanPanel");
			jspanel.ShowByFailed(ScoreMgr,BigFishData);
		}

		private void buyuSuc()
		{//HomeData data,int fishid,int scoretype,int score,int level,int maxcombo

			GlobalData.Player.HomeData.CheckFish(BigFishData.id,bgmTemp.id,1,ScoreMgr.Score,ScoreMgr.GetLevel(),ScoreMgr.AllCombo);
			JiesuanPanel jspanel = AppMain.Inst.ViewMgr.GetView<JiesuanPanel>("JiesuanPanel");
			jspanel.ShowBySuc(ScoreMgr,BigFishData);
		}

		#endregion

		/// <summary>
		/// Create buyu scratch...
		/// </summary>
		private FishBuyuModel createFishModel(FishData data)
		{
			GameObject go = AppMain.Inst.ModelMgr.CreateFish(data.model);
			FishBuyuModel fishbu = go.AddComponent<FishBuyuModel>();
			fishbu.SetFish(data);
			return fishbu;
		}

		public void CreateGameObjects()
		{
			scene = AppMain.Inst.ModelMgr.CreateBuyu();
			
			// Needs a GameObject named Role in the scene that CreateBuyu just built.
			Rolemodel = GameObject.Find("Role").GetComponent<RoleModel>();
		}

		#region Qte Param

		private List<BuyuBeatData> qteBeatData;
		private FishingBgmTemp bgmTemp;//music

		public void CreateQteDataArray()
		{
			float bpm = float.Parse(bgmTemp.musicBPM, CultureInfo.InvariantCulture);
			// Half a beat in seconds: at 120 BPM this is 60 / 240 = 0.25.
			timediff = 60f / ( bpm * 2);
			List<int> initList = new List<int>();
			// initList gathers every distinct element id so QteModelMgr can prepare models for
			// them.
			qteBeatData = BuyuConst.LoadBeatData(bgmTemp.id,timediff,ref initList);
			QteModelMgr.Init(initList);
		}
		public float StartMusicTime
        {
            get{return startMusicTime;}
        }

		#endregion


		public void EnterQte()
		{
			Debug.Log("播放音乐");
			// The music clock starts after QteDealyTime. endTime adds the track length in seconds
			// plus the same delay again.
			startMusicTime = Time.time + GameConst.QteDealyTime;
			endTime = startMusicTime + bgmTemp.musicLength / 1000f + GameConst.QteDealyTime;
			AppMain.Inst.SoundMgr.PlayBackGroundById(bgmTemp.musicID,false,false);
			
			BuyuPanel.startTime = Time.time;
			
            // The total countable hits come from the schedule, with the half beat given in whole
            // milliseconds, so 0.25 s becomes 250.
            ScoreMgr = new QteScoreMgr(UIUtils.CalcBuyuAllCount(qteBeatData,Mathf.CeilToInt(timediff*1000)));
		}

		private float curMusicTime;
		private int curMusicIntTime;
		private int nextPlayIndex;
		private float startMusicTime;

		#region Qte loop

		/// <summary>
		/// Spawns every element whose createTime has been reached since the last frame.
		/// nextPlayIndex moves past each spawned element so none spawns twice.
		/// </summary>
		public void Tick()
		{
			if (!Gameing)
			{
				return;
			}

			// Music time is updated before the tickFlag check, so it keeps running while spawning
			// is off.
			curMusicTime = Time.time - startMusicTime;
			if (!tickFlag)
			{
				return;
			}
			
			curMusicIntTime = (int)(curMusicTime * 1000);
			// Once the track length is passed, tickFlag is cleared and spawning stops.
			if (curMusicIntTime > bgmTemp.musicLength)
			{
				tickFlag = false;
				return;
			}

			if (nextPlayIndex >= qteBeatData.Count)
			{
				return;
			}
			// A negative createTime, from lead beats longer than the beat's time, spawns on the
			// first tick.
			if (curMusicIntTime < qteBeatData[nextPlayIndex].createTime)
			{
				return;
			}
			for (int i = nextPlayIndex; i < qteBeatData.Count; i++)
			{
				if (curMusicIntTime >= qteBeatData[i].createTime)
				{
					createQteModel(qteBeatData[i].eleId,qteBeatData[i].length,qteBeatData[i].createTime);
					nextPlayIndex = i + 1;
				}
				else
				{
					break;
				}
			}
		}

		/// <summary>
		/// Ends the round as a success only while the ship is alive; otherwise it does nothing and
		/// leaves the failure path in charge.
		/// </summary>
		public void QteRoundOver()
		{
			if (Shipdata.IsLife)
			{
				Gameing = false;
				tickFlag = false;
				buyuSuc();
			}
			
		}

		/// <summary>
		/// 0 means normal play, 1 is set by endMoveOver when the fish jumps, and 2 is set once a
		/// click hits the fish and the end show starts.
		/// </summary>
		public int GameStatus = 0;
		public void ShowQteScore(int pos)
		{
			if (!Gameing)
			{
				return;
			}

			// In status 1 a touch still counts as a tap, and if it also hits the fish, the end
			// show starts. In status 2 every touch becomes an end-show attack.
			switch (GameStatus) {
				case 0:
					QteClickMgr.Inst.TouchBegin(pos);
					break;
				case 1:
					QteClickMgr.Inst.TouchBegin(pos);
					if (bigFishModel.OnClick()) {
						GameStatus = 2;
						EndShow = Inst.scene.AddComponent<NormalEndShow>();
						Debug.Log("进入endshow 的当前音乐时间  " + curMusicTime);
						// The show lasts until endShowTime: 60.0 minus a current time of 57.5
						// gives 2.5 s.
						EndShow.SetRoles(Inst.Rolemodel, Inst.bigFishModel,endShowTime - curMusicTime);
						EndShow.Enter();
					}
					break;
				case 2:
					EndShow.CatAttack();
					break;
				default:
					break;
			}
		}

		public void QteTouchEnd(int pos)
		{
				if (!Gameing)
				{
					return;
				}

				QteClickMgr.Inst.TouchEnd(pos);
		}

		public void ShipRoleAttack(int type)
		{
			//先判断有无大鱼
			if (bigFishModel != null)
			{
				if (bigFishModel.OnClick())
				{
					return;
				}
			}
		}

		#endregion
	

		public FishData createFishDataById(int id)
		{
			FishTemp temp = AppMain.Inst.ConfigMgr.FishConfig.Get(id);
			FishData data = new FishData();
			data.CreateByTemp(temp);
			return data;
		}

		/// <summary>
		/// Scales the fish's action speed by the configured speed and places the fish at a fixed
		/// position, keeping its z.
		/// </summary>
		public void CreateBigFish()
		{
			bigFishModel = createFishModel(BigFishData);
			int speed = AppMain.Inst.ConfigMgr.GameConfig.Get(1).speed[GameConst.GameSpeedIndex];
			bigFishModel.SetActionSpeed(speed/83.19f);
			bigFishModel.transform.position = new Vector3(1900, -700, bigFishModel.transform.position.z);
		}

		public void CreatedAnim()
		{
			bigFishModel.PlayHeadUp();
			Rolemodel.PlaySuprise();
		}

		public void preLoadSound()
		{
			int[] ids = AppMain.Inst.ConfigMgr.GameConfig.Get(1).preLoadSoundID;
			foreach(int id in ids)
            {
                AppMain.Inst.SoundMgr.LoadQteSound(id);
            }
		}

		public void ReadyGo()
		{
			isPlaying = true;
			Rolemodel.PlayFDefault();
			EnterQte();
			tickFlag = true;
			Gameing = true;
		}

		public void DeadUp()
		{
		}

		/// <summary>
		/// Gives the percent of the track played, in integer math: 30000 of 120000 ms gives 25. The
		/// value freezes whenever tickFlag is off.
		/// </summary>
		public int BuyuProgress
		{
			get{return curMusicIntTime * 100 /bgmTemp.musicLength;}
		}

		/// <summary>
		/// Pending timers are removed first so BuyuFailed or overBuyu cannot fire after teardown.
		/// Nulling _inst makes the next Inst access build a fresh manager.
		/// </summary>
		public void Dispose()
		{
			Timers.inst.Remove(overBuyu);
			Timers.inst.Remove(BuyuFailed);
			Shipdata.CurHp = Shipdata.maxHp;
			QteModelMgr.Dispose();
			Debug.Log("buyu dispose");
			AppMain.Inst.ViewMgr.GetView<BuyuPanel>("BuyuPanel").Dispose();
			AndroidSoundMgr.UnloadSounds();
			AppMain.Inst.SoundMgr.StopBackGround();
			if (qteBeatData != null)
			{
				qteBeatData.Clear();
				qteBeatData = null;
			}
			if (EffectMgr != null)
			{
				EffectMgr.Dispose();
			}
			UnityEngine.Object.Destroy(scene);
			_inst = null;
		}

		#region 以下，通用方法，编写在最后

		/// <summary>
		/// Ids 998, 999 and 997 are control events rather than tap elements; every other id becomes
		/// a tap model from element config.
		/// </summary>
		private void createQteModel(int eleid,int holdTime, float createtime)
		{
			if (eleid == 998)
			{//移动到指定位置
				Debug.Log("998 移动到指定位置");
				Time.timeScale = 1;
				// Moves the fish over two half beats.
				bigFishModel.MoveToTarget(new Vector3(1788,bigFishModel.RootY,-80),timediff * 2,null);
				return;
			}
			
			if (eleid == 999)
			{
				Debug.Log("999时  时间 " + curMusicTime);
				Rolemodel.PlaySuprise();
				// Measured in music seconds: moveBeats half beats after the element's end. For
				// example, moveBeats 8, timediff 0.25, createtime 50000 and hold 2000 give 2 + 52
				// = 54.
				endShowTime = AppMain.Inst.ConfigMgr.BuyuElementConfig.Get(999).moveBeats * timediff + (createtime + holdTime) / 1000f;
				Debug.Log("EndShow 结束时间  " + endShowTime);
				endMoveOver();
				return;
			}

			if (eleid == 997)
			{//大鱼做动作
				bigFishModel.FishRandomAct();
				return;
			}

            BuyuElementTemp data = AppMain.Inst.ConfigMgr.BuyuElementConfig.Get(eleid);
			// The model receives its absolute time: music start plus the spawn time in seconds.
			QteModelMgr.GetModel(data,startMusicTime + createtime / 1000,timediff,holdTime);
		}

		public void ShowQteScore(int type,int pos)
		{
			ScoreMgr.SetScore(type);
			AppMain.Inst.ViewMgr.GetView<BuyuPanel>("BuyuPanel").PlayClick(type,pos);
			showClickCount();
		}

		public void StopLine()
		{
			Rolemodel.Onhit();
			ScoreMgr.SetMiss(false);
			AppMain.Inst.ViewMgr.GetView<BuyuPanel>("BuyuPanel").LineMiss();
		}
 
		public void QteMiss(int pos)
		{
			Rolemodel.Onhit();
			ScoreMgr.SetMiss(true);
			AppMain.Inst.ViewMgr.GetView<BuyuPanel>("BuyuPanel").PlayMiss(pos);
		}

		private void showClickCount()
		{
			AppMain.Inst.ViewMgr.GetView<BuyuPanel>("BuyuPanel").PlayClickCount(ScoreMgr.ClickCount);
		}

		public void StopBgSound()
		{
			AppMain.Inst.SoundMgr.GradualStop(1);
		}

		/// <summary>
		/// Waits EndDealyTime, then overBuyu tries to end the round.
		/// </summary>
		private void jumpFaildOver()
		{
			Debug.Log("没有打中,且曲线移动结束");
			Timers.inst.Add(EndDealyTime,1,overBuyu);
		}

		/// <summary>
		/// Counts as a sea-lane miss and costs ship HP.
		/// </summary>
		private void JumpFaild()
		{
			Debug.Log("大于跳出去了" + Time.time);
			QteMiss(BuyuConst.Pos_sea);
			CalcShipHp();
		}

		private void overBuyu(object o= null)
		{//没有打中且移动结束
			QteRoundOver();
		}

		private void endMoveOver()
		{
			Debug.Log("开始跳跃 改变捕鱼阶段");
			GameStatus = 1;
			bigFishModel.JumpToShip(jumpFaildOver,JumpFaild);
		}
		#endregion

		/// <summary>
		/// Does nothing once the ship is dead, so the failure sequence starts only once, on the hit
		/// that ends its life.
		/// </summary>
		public void CalcShipHp()
		{
			if (!Shipdata.IsLife)
			{
				return;
			}
			Shipdata.CurHp-=BigFishData.Temp.attack;
			Rolemodel.PlayFbeHit();
			if (!shipdata.IsLife)
			{
				AppMain.Inst.ViewMgr.GetView<BuyuPanel>("BuyuPanel").PauseGame();
				tickFlag = false;
				PlayFailedAct();
				return ;
			}
		}

		private float endShowTime;
		public bool isPlaying;
		public void PauseGame()
		{
			Debug.Log("PauseGame");
			isPlaying = false;
			AppMain.Inst.ViewMgr.GetView<BuyuPanel> ("BuyuPanel").PauseGame();
			AppMain.Inst.SoundMgr.PauseBackGroud();
			tickFlag = false;
			// A timeScale of 0 stops Time.time, which freezes Tick's music clock along with the
			// paused music.
			Time.timeScale = 0;
		}

		public void ResumeGame()
		{
			Debug.Log("ResumeGame");
			isPlaying = true;
			AppMain.Inst.SoundMgr.ResumeBackGroud();
			tickFlag = true;
			Time.timeScale = 1;
			AppMain.Inst.ViewMgr.GetView<BuyuPanel> ("BuyuPanel").ResumeGame();
		}

		public NormalEndShow EndShow;
	}
}
