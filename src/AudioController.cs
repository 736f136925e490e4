/*
 * Plays sound effects and a single background track as child objects of a "container_audio"
 * object. Effects load from Resources "Audio/Sound/", and each clip gets a child named after it
 * holding an AudioSource and a SoundView. While isRepeat is false, an existing child of that name
 * is replayed instead of creating another. Music uses one child named "main" and fades in through
 * DelayToAudio. The mainMusic and effectMusic flags come from local data in Init and from the
 * "set_music" and "set_sound" events; when a flag is off, its calls return early.
 */
using UnityEngine;
using System.Collections;
/// <summary>
/// 播放.mp3文件时注意设为 Mono或 compressed in memory
/// </summary>
 
public class AudioController : UBehaviour {
	
	private static AudioController instance; 
	private GameObject audicContent;
	
	public enum MainMusicType{ALL = 0,UI = 1 ,RNBOSS = 2, AREA1= 3, AREA2= 4, AREA3= 5, AREA4= 6, AREA5 = 7}
	
	private bool mainMusic;// 主音乐（背景音乐）及是否关闭音乐
	private bool effectMusic; //音效
	
	string[] mainMusicList;
	MainMusicType currentMusicType;
	
    /// <summary>
    /// Adds the component to the "Main" object, creating that object if needed; Awake also assigns
    /// instance, so a component placed in the scene takes over.
    /// </summary>
    public static AudioController Instance{ 
        get{ 
              if(instance == null){
                   GameObject go = GameObject.Find("Main");
                   if(go == null) {
                          go = new GameObject("Main");
                   }
                   instance = go.AddComponent<AudioController>();
              }
              return instance; 
        } 
   }
	
	/// <summary>
	/// Only a setter: true starts the UI track, false destroys the music source.
	/// </summary>
	public bool MainMusic {
		set {
			mainMusic = value;
			if(value == true) {
				OpenMusic(MainMusicType.UI);
			} else {
				CloseMusic();
			}
		}
	}
	
	/// <summary>
	/// While false, its default, an existing child for the same clip is replayed rather than
	/// duplicated.
	/// </summary>
	bool isRepeat;
	
	void Awake () {
		instance = this;
		RegisterEvents();
		// The AudioListener is added only outside the editor.
		if(!Config.isEditor) {
			gameObject.AddComponent<AudioListener>();
		}
		audicContent = new GameObject("container_audio");
		// Indexed by (int)MainMusicType, so the order must match the enum: RNBOSS (2) maps to "04
		// Boss battle 1" and AREA1 (3) to "03 Area1".
		mainMusicList = new string[8]{
				"Audio/Music/01 ALL",
				"Audio/Music/02 UI",
				"Audio/Music/04 Boss battle 1",
				"Audio/Music/03 Area1",
				"Audio/Music/05 Area2",
				"Audio/Music/06 Area3",
				"Audio/Music/07 Area4",
				"Audio/Music/08 Area5"
			};
		
	}
	
	/// <summary>
	/// 初始化
	/// </summary>
	public override void Init() {
		base.Init();
		// A stored value of 1 means on; any other value means off.
		mainMusic = Global.UserData.local_data.openMainMusic == 1 ? true : false;
		effectMusic = Global.UserData.local_data.openSoundEffect == 1 ? true : false;
	}
	
	#region 创建音效
	/// <summary> 相同音效不重播
	///  添加一个SoundClip
	/// 
	/// </summary>
	/// <returns>
	/// The sound.
	/// </returns>
	/// <param name='clipName'>
	/// Clip name.
	/// </param>
	public void AddSound(string clipName) {
		AddSound(clipName, false, 0);
	}
	
	/// <summary>
	///  添加一个SoundClip
	/// </summary>
	/// <returns>
	/// The sound.
	/// </returns>
	/// <param name='clip'>
	/// Clip.
	/// </param>
	public void AddSound(AudioClip clip) {
		AddSound(clip, false, 0);
	}
	
	/// <summary>
	/// 延时执行
	/// </summary>
	/// <returns>
	/// The sound.
	/// </returns>
	/// <param name='clipName'>
	/// Clip name.
	/// </param>
	public void AddSound(string clipName, float delayTime) {
		AddSound(clipName, false, delayTime);
	}
	
	/// <summary>
	/// Adds the sound.
	/// </summary>
	/// <param name='clipName'>
	/// Clip name.
	/// </param>
	/// <param name='isLoop'>
	/// Is loop.
	/// </param>
	/// <param name='delayTime'>
	/// Delay time.
	/// </param>
	public GameObject AddSound(string clipName, bool isLoop, float delayTime) {
		return AddSound(clipName, isLoop, delayTime, 0);
	}
	
	/// <summary>
	/// Returns null when effects are off or the clip is missing from Resources, logging only the
	/// missing case.
	/// </summary>
	public GameObject AddSound(string clipName, bool isLoop, float delayTime, float destroyAt) {
		if(!effectMusic) {
			return null;
		}
		if(Resources.Load("Audio/Sound/" + clipName) != null) {
			AudioClip clip = Resources.Load("Audio/Sound/" + clipName) as AudioClip;
			return AddSound(clip, isLoop, delayTime, destroyAt);
		}
		Debug.Log("Can't Find SoundClip: " + clipName);
		return null;
	}
	
	public GameObject AddSound(AudioClip clip, bool isLoop, float delayTime) {
		return AddSound(clip, isLoop, delayTime, 0);
	}
	
	/// <summary>
	/// 添加声音
	/// </summary>
	/// <param name='clip'>
	/// 要播放的音频
	/// </param>
	/// 
	/// <param name='isLoop'>
	/// 是否循环
	/// </param>
	/// 
	/// <param name='delayTime'>
	/// 是否延时执行
	/// </param>
	/// 
	/// <param name='DestroyAt'>
	/// 是否延时删除
	/// </param>
	public GameObject AddSound(AudioClip clip, bool isLoop, float delayTime, float DestroyAt) {
		if(!effectMusic) {
			return null;
		}
		GameObject go = null; 
		if(!isRepeat && audicContent.transform.FindChild(clip.name)) {
			go = audicContent.transform.FindChild(clip.name).gameObject;
		} 
		if(go == null) {
			go = new GameObject();
			go.transform.parent = audicContent.transform;
			go.name = clip.name;
			AudioSource source = go.AddComponent<AudioSource>();
			SoundView view = go.AddComponent<SoundView>();
			view.delayTime = delayTime;
			view.destroyAt = DestroyAt;
			
			source.loop = isLoop;
			source.rolloffMode = AudioRolloffMode.Linear;
			source.volume = 1f;
			source.clip = clip;
		} else {
			go.GetComponent<SoundView>().RePlay();
		}
		return go;
	}

	#endregion
	#region BGM
	/// <summary>
	/// 开启音乐
	/// </summary>
	/// <param name='type'>
	/// 背景音乐类型
	/// </param>
	public void OpenMusic(MainMusicType type) {
		if(!mainMusic) {
			return;
		}
		// Stopping a pending fade first keeps two fades off the same source. The "main" source is
		// created once at volume 0.8 and then reused, with only its clip swapped.
		StopCoroutine("DelayToAudio");
		AudioSource source;
		Transform sourceTran = audicContent.transform.FindChild("main");
		if(sourceTran == null) {
			GameObject go = new GameObject();
			go.name = "main";
			go.transform.parent = audicContent.transform;
			source = go.AddComponent<AudioSource>();
			source.loop = true;
			source.rolloffMode = AudioRolloffMode.Linear;
			source.volume = 0.8f;
		} else {
			GameObject go = sourceTran.gameObject;
			source = go.GetComponent<AudioSource>();
		}
		
		source.clip = Resources.Load(mainMusicList[(int)type]) as AudioClip;
		StartCoroutine("DelayToAudio",source);
		currentMusicType = type;
	}
	
	public void ReplayMusic() {
		OpenMusic(currentMusicType);
	}
	
	/// <summary>
	/// Waits 1 second, starts at volume 0 and adds 0.05 every 0.1 seconds until it reaches 0.8,
	/// which takes about 16 steps, roughly 1.6 seconds.
	/// </summary>
	IEnumerator DelayToAudio(AudioSource source) {
		yield return new WaitForSeconds(1);
		source.Play();
		
		source.volume = 0;
		
		while(source.volume < 0.8f) {
			source.volume += 0.05f;
			yield return new WaitForSeconds(0.1f);
		}
	}
	
	/// <summary>
	/// 关闭音乐
	/// </summary>
	public void CloseMusic() {
		// Destroying "main" means the next OpenMusic builds a fresh source.
		StopCoroutine("DelayToAudio");
		Transform sourceTran = audicContent.transform.FindChild("main");
		if(sourceTran != null) {
			Destroy(sourceTran.gameObject);
		}	
	}
	#endregion
	#region Event
	/// <summary>
	/// 向父类注册事件
	/// </summary>
	private void RegisterEvents() {
		AddListener("set_music", new eventCallback(_OnSetMusic));
		AddListener("set_sound", new eventCallback(_OnSetSound));
	}
	
	/// <summary>
	/// 设置背景音乐
	/// </summary>
	/// <param name='obj'>
	/// Object.
	/// </param>
	private void _OnSetMusic(object obj) {
		// The payload must be a bool; a different type throws on the cast.
		MainMusic = (bool)obj;
	}
	
	/// <summary>
	/// 设置音效
	/// </summary>
	/// <param name='obj'>
	/// Object.
	/// </param>
	private void _OnSetSound(object obj) {
		effectMusic = (bool)obj;
	}
	#endregion
}
