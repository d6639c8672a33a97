/*
 * Plays background music and sound effects through three serialized AudioSources, and uses iTween
 * AudioTo tweens to fade volume. PlayMusic first fades the current track to zero. iTween then
 * calls OnItweenStopMusicComplete by name, and that runs PlayMusicBase to start the new clip
 * silent and fade it up over 1.2 seconds. Music and effect clips are picked by casting MusicType
 * or EffectType to an index, so the order of the musics and effectes arrays must match the enum
 * order. Volumes and pitches come from the lookup methods at the end.
 */
using UnityEngine;
using System.Collections;

namespace Solleren
{
	public class SoundManager : MonoBehaviour {

		private static SoundManager _instance;
		[SerializeField] AudioSource musicSource;
		[SerializeField] AudioSource effecteSource;
		[SerializeField] AudioSource buttoneSource;
		[SerializeField] AudioClip[] musics;
		[SerializeField] AudioClip[] effectes;

		public static SoundManager Instance{
			get{
				// On first access this finds the scene object named SoundManager and caches it. If
				// that object is missing, GetComponent is called on null and throws.
				_instance = _instance ?? (_instance = GameObject.Find("SoundManager").GetComponent<SoundManager>());
				return _instance;
			}
		}

		void Awake () {
		}

		void Start () {
		}

		#region 再生とポーズ系
		public void PlayMusic(MusicType type){
			// NoSoundだったら徐々に消す
			if(type == MusicType.NONE) {
				// NONE fades the music to zero over 1.2 s but leaves the source playing, and it
				// never indexes musics.
				Hashtable _hash = new Hashtable ();
				_hash.Add("audiosource", musicSource);
				_hash.Add("volume", 0.0f);
				_hash.Add("easetype", "linear");
				_hash.Add("time", 1.2f);
				iTween.AudioTo (gameObject, _hash);
			}
			else
			{
				// サウンドが変わる場合は徐々に止めてから再生する
				AudioClip _clip = musics[ (int)type ];

				// Only a source that is playing and audible is faded out first. Otherwise the new
				// track starts at once.
				if (musicSource.isPlaying && musicSource.volume > 0)
				{
					// When clip, pitch and volume already match, nothing happens, so a repeated
					// call does not restart the track. A track caught mid-fade, for example at
					// 0.15 while its target is 0.3, fails the volume test, so it fades out and
					// restarts.
					if(_clip != musicSource.clip || musicSource.pitch != GetSoundMusicPitch(type) || musicSource.volume != GetSoundMusicVolume(type)) 
					{
						Hashtable _hash = new Hashtable ();
						_hash.Add("audiosource", musicSource);
						_hash.Add("volume", 0.0f);
						_hash.Add("easetype", "linear");
						// This name must match the private callback below, because iTween calls it
						// by string and passes oncompleteparams as its argument.
						_hash.Add("oncomplete", "OnItweenStopMusicComplete");
						_hash.Add("oncompleteparams", type);
						_hash.Add("time", 1.2f);
						iTween.AudioTo (gameObject, _hash);
					}
				}else{
					PlayMusicBase(type);
				}
			}
		}

		private void OnItweenStopMusicComplete(MusicType type){
			PlayMusicBase (type);
		}

		private void PlayMusicBase(MusicType type){
			// 音楽の再生
			musicSource.clip = musics[(int)type];
			musicSource.pitch = GetSoundMusicPitch (type);
			// Starting at zero lets the tween below fade in from silence.
			musicSource.volume = 0;

			musicSource.Play ();

			// 音楽を徐々に再生する
			Hashtable _hash = new Hashtable ();
			_hash.Add("audiosource", musicSource);
			// FEVER, for example, fades up to 0.4, while an unlisted track fades to 0.3.
			_hash.Add("volume", GetSoundMusicVolume(type));
			_hash.Add("easetype", "linear");
			_hash.Add("time", 1.2f);
			iTween.AudioTo (gameObject, _hash);
		}

		// SEボタンエフェクトを再生
		public void PlayButtonEffect()
		{
			// SEの再生
			AudioClip _clip = effectes[(int)EffectType.BUTTON];
			// 流すサウンドが一緒（クリップ）の場合は処理を止める処理
			if(_clip != buttoneSource.clip) buttoneSource.clip = _clip;
			// Button clicks use their own source at a fixed pitch, so they do not interrupt sounds
			// on effecteSource.
			buttoneSource.pitch = 1f;
			buttoneSource.volume = GetSoundEffectVolume(EffectType.BUTTON);
			buttoneSource.Play();
		}

		/// <summary>
		/// IsBlend true uses PlayOneShot, which layers the clip over whatever the source is
		/// playing. False uses Play, which restarts the assigned clip.
		/// </summary>
		public void PlayEffect(EffectType type, bool IsBlend, float pitch = 1f){
			// effecteの場合は分岐
			if(type == EffectType.BUTTON) {
				PlayButtonEffect ();
				return;
			}
			// SEの再生
			AudioClip _clip = effectes[(int)type];
			// 流すサウンドが一緒（クリップ）の場合は処理を止める処理
			if(_clip != effecteSource.clip) effecteSource.clip = _clip;
			effecteSource.pitch = pitch;
			effecteSource.volume = GetSoundEffectVolume(type);
			if (IsBlend) {
				effecteSource.PlayOneShot(_clip);
			}
			else
			{
				effecteSource.Play();
			}
		}

		public void StopEffect(EffectType type){
			// The source stops only if the requested type's clip is the one currently assigned to
			// it.
			if(effectes[(int)type] == effecteSource.clip) effecteSource.Stop();
		}

		public void StopFadeEffect(EffectType type){
			if(effectes[(int)type] == effecteSource.clip)
			{
				Hashtable _hash = new Hashtable ();
				_hash.Add("audiosource", effecteSource);
				_hash.Add("volume", 0.0f);
				_hash.Add("easetype", "linear");
				_hash.Add("oncomplete", "OnItweenStopFadeEffectComplete");
				_hash.Add("time", 1.0f);
				// Fades out over 1 s, then the callback stops the source. Its volume stays 0 until
				// the next PlayEffect resets it.
				iTween.AudioTo (gameObject, _hash);
			}
		}
		private void OnItweenStopFadeEffectComplete(){
			effecteSource.Stop();
		}

		#endregion

		#region Sound基準値（音量、ピッチ）
		// ゲーム基準値
		private float GetSoundMusicVolume(MusicType LMusicType){
			// NONE gives 0. FEVER, SELECT_PLAYER_AND_CLEAR_AND_BEAT and GACHA give 0.4, and every
			// other track gives 0.3.
			float result = 0.3F;
			switch (LMusicType) {
			case MusicType.NONE:
				result = 0F;
				break;
			case MusicType.FEVER:
			case MusicType.SELECT_PLAYER_AND_CLEAR_AND_BEAT:
			case MusicType.GACHA:
				result = 0.4f;
				break;
			default:
				result = 0.3f;
				break;
			}
			return result;
		}

		private float GetSoundMusicPitch(MusicType LMusicType){
			// Every case, including the default, returns 1.0.
			float result = 1.0F;
			switch (LMusicType) {
			case MusicType.NONE:
			default:
				result = 1.0F;
				break;
			}
			return result;
		}

		private float GetSoundEffectVolume(EffectType LEffectType){
			// For example, BEAT_2 gives 0.5 and STATUS_UP gives 0.4. Any type not listed, BUTTON
			// included, gives 1.0.
			float result = 1f;
			switch (LEffectType) {
			case EffectType.BIG_BOMB:
				result = 1.0f;
				break;
			case EffectType.TARGET_DAMAGE1:
			case EffectType.CHARA_TAP:
				result = 0.7f;
				break;
			case EffectType.BEAT_1:
			case EffectType.BEAT_2:
			case EffectType.BEAT_3:
				result = 0.5f;
				break;
			case EffectType.STATUS_UP:
				result = 0.4f;
				break;
			default:
				result = 1.0f;
				break;
			}

			return result;
		}
		#endregion
	}
}
