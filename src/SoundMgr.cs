using DG.Tweening;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Background music on one source; effects and prompt sounds as one-shots on another. Each
    /// plays at its volume setting times the volumePower of its MusicConfig row.
    /// </summary>
    public class SoundMgr
    {
        private AudioSource bgSource;
        private AudioSource effectSource;
        private int bgId = -1;
        private float bgVol = 1;
        private Tweener fadeTw;

        public float EffectVol = 1;
        public float cacheBgVol;

        public SoundMgr(GameObject root)
        {
            bgSource = root.AddComponent<AudioSource>();
            effectSource = root.AddComponent<AudioSource>();
        }

        /// <summary>
        /// The playing music follows a change at once.
        /// </summary>
        public float BgVol
        {
            get { return bgVol; }
            set
            {
                bgVol = value;
                if (bgId > 0)
                {
                    bgSource.volume = bgVol * power(bgId);
                }
            }
        }

        private float power(int id)
        {
            return AppMain.Inst.ConfigMgr.MusicConfig.Get(id).volumePower / 100f;
        }

        public AudioClip GetClipById(int id)
        {
            return Resources.Load<AudioClip>(AppMain.Inst.ConfigMgr.MusicConfig.Get(id).path);
        }

        /// <summary>
        /// Without restart, music already playing under this id plays on.
        /// </summary>
        public void PlayBackGroundById(int id, bool loop, bool restart)
        {
            Debug.Log("music " + id);
            killFade();
            bgSource.loop = loop;
            bgSource.volume = bgVol * power(id);
            if (!restart && bgId == id && bgSource.isPlaying)
            {
                return;
            }
            bgId = id;
            bgSource.clip = GetClipById(id);
            bgSource.Play();
        }

        public void StopBackGround()
        {
            killFade();
            bgSource.Stop();
            bgId = -1;
        }

        public void PauseBackGroud()
        {
            bgSource.Pause();
        }

        public void ResumeBackGroud()
        {
            bgSource.UnPause();
        }

        public void SetBgPlayTime(float t)
        {
            bgSource.time = t;
        }

        public float GetBGPlayTime()
        {
            return bgSource.time;
        }

        /// <summary>
        /// Fades the music out over t seconds, then stops it.
        /// </summary>
        public void GradualStop(float t)
        {
            fade(t).OnComplete(StopBackGround);
        }

        /// <summary>
        /// Fades the music out over a second; it plays on, silent.
        /// </summary>
        public void FadeToMute()
        {
            fade(1f);
        }

        private Tweener fade(float t)
        {
            killFade();
            fadeTw = DOTween.To(() => bgSource.volume, v => bgSource.volume = v, 0f, t).SetEase(Ease.Linear).SetUpdate(true);
            return fadeTw;
        }

        private void killFade()
        {
            if (fadeTw != null)
            {
                fadeTw.Kill(false);
                fadeTw = null;
            }
        }

        public void PlayEffectById(int id)
        {
            Debug.Log("sound " + id);
            effectSource.PlayOneShot(GetClipById(id), EffectVol * power(id));
        }

        public void LoadQteSound(int id)
        {
            AndroidSoundMgr.LoadSound(id, GetClipById(id));
        }

        public void PlayQteSound(int id)
        {
            effectSource.PlayOneShot(AndroidSoundMgr.GetSound(id) ?? GetClipById(id), EffectVol * power(id));
        }
    }
}
