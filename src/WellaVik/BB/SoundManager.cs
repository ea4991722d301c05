/*
 * Plays the game's sound effects from a fixed-index AudioSource array and keeps a sound on/off
 * setting in PlayerPrefs "musicOn", where 0 means on. Awake reads that setting. soundOnOff flips
 * it, and toggleSoundButton applies it by swapping the button sprite from
 * GameManager.SoundBtnArray and muting or unmuting each source. Each Play method addresses one
 * fixed slot, so the order of gameSFX decides which clip plays; the slots used run from 0 to 12.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WellaVik.BB{
    public class SoundManager : MonoBehaviour {

        public static SoundManager _obj;
        public GameObject soundHandler;
        public AudioSource[] gameSFX;

        /// <summary>
        /// False unless Awake finds "musicOn" equal to 0. GetInt also returns 0 for a missing key,
        /// so sound starts on by default.
        /// </summary>
        bool isSoundOn;

        void Awake()
        {
            // The first instance is kept in _obj, but duplicates are not removed, and every
            // instance still reads the setting.
            if (_obj)
            {
            }
            else
            {
                _obj = this;
            }
            if ((PlayerPrefs.GetInt("musicOn") == 0))
            {
                isSoundOn = true;

            }
        }

        void EnableSoundHandler()
        {
            toggleSoundButton();
        }

        public void soundOnOff()
        {

            if ((PlayerPrefs.GetInt("musicOn") == 0))
            {

                PlayerPrefs.SetInt("musicOn", 1);
                isSoundOn = false;
            }
            else
            {
                PlayerPrefs.SetInt("musicOn", 0);
                isSoundOn = true;
            }

            toggleSoundButton();
        }

       public void toggleSoundButton()
        {
            // Without a soundHandler, neither the sprite nor the mute state is applied, even
            // though soundOnOff has already saved the new setting.
            if (soundHandler != null)
            {
                if (isSoundOn)
                {
                    // Sprite 1 shows the "on" state and sprite 0 the "off" state.
                    soundHandler.GetComponent<Image>().sprite = GameManager._obj.SoundBtnArray[1];
                }
                else
                {
                    soundHandler.GetComponent<Image>().sprite = GameManager._obj.SoundBtnArray[0];
                }

                for(int i=0;i< gameSFX.Length;i++){
                    gameSFX [i].mute = !isSoundOn;
                }
            }
        }
        public void StopAllSounds(){
            for(int i=0;i< gameSFX.Length;i++){
                gameSFX [i].Stop();
            }
        }


        public void PlayAddBallSound(){
            gameSFX [0].Play ();
        }

        public void PlayCoinSound(){
            gameSFX [1].Play ();
        }
        public void PlayBrickHitSound(){
            gameSFX [2].Play ();
        }
        public void PlayLaserSound(){
            gameSFX [3].Play ();
        }
        public void PlayAllClearSound(){
            gameSFX [4].Play ();
        }
        public void PlayBrickZeroSound(){
            gameSFX [5].Play ();
        }
        public void PlayRedirectionSound(){
            gameSFX [6].Play ();
        }
        public void PlayDoubleBounceSound(){
            gameSFX [7].Play ();
        }
        public void PlayDoubleBallSound(){
            gameSFX [8].Play ();
        }
        public void PlaySkullSound(){
            gameSFX [9].Play ();
        }
        /// <summary>
        /// Slot 10 holds the intro music, which also has its own stop and mute calls.
        /// </summary>
        public void PlayIntroSound(){
            gameSFX [10].Play ();
        }
        public void StopIntroSound(){
            gameSFX [10].Stop ();
        }
        public void PlayGameStartSound(){
            gameSFX [11].Play ();
        }
        public void PlayGameOverSound(){
            gameSFX [12].Play ();
        }

        /// <summary>
        /// Mutes the intro source independently of the sound setting; the next toggleSoundButton
        /// call overwrites this with the global state.
        /// </summary>
        public void MuteIntroMusic(bool isMute){
            gameSFX [10].mute = isMute;
        }

    }
}
