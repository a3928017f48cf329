/*
 * Keeps one set of audio sources and clips for the whole game. Awake makes its object survive
 * scene loads. One-shot effects play through a shared effect source at the global effect volume. A
 * separate source loops the spin sound, and background music is switched by index into
 * bgmAudioSources. Clip fields are public so other classes can pass them to PlayFxSound, as
 * ItemController does with the coin sounds.
 */
using UnityEngine;
using com.talmemex.global;

public class SoundManager : MonoBehaviour {
    
    /// <summary>
    /// Enum values double as positions in bgmAudioSources, so the array order must match; for
    /// example, element 3 must be the battle music.
    /// </summary>
    public enum BgmTypes  {
        TitleMusic  = 0,
        SlotMusic   = 1,
        TrapMusic   = 2,
        BattleMusic = 3,
        StoreMusic  = 4,
        EndingMusic = 5
    }

    // Audio Source
    public AudioSource bgmAudioSource;
    public AudioSource fxAudioSource;
    /// <summary>
    /// Indexed by BgmTypes in PlayBgm. Any source past the last enum value never matches and is
    /// stopped whenever a track is chosen.
    /// </summary>
    public AudioSource[] bgmAudioSources;
    public AudioSource soundDefaultAudioSource;
    
    public AudioSource soundTitleMusic;
    public AudioSource soundChapterMusic;
    public AudioSource soundTrapMusic;
    public AudioSource soundBattleMusic;
    public AudioSource soundStoreMusic;
    public AudioSource soundEndingMusic;

        
    
    // Audio Clip
    public AudioClip[]  ghoulDieSounds;
    public AudioClip    warriorDieSound;
    public AudioClip    batDieSound;
    public AudioClip    wizardDieSound;
    public AudioClip    moleDieSound;
    public AudioClip    tronDieSound;
    public AudioClip    scorpionDieSound;
    
    //Attack Sound
    public AudioClip    clubHitSound;
    public AudioClip    warriorRoarSound;
    public AudioClip    tronRoarSound;
    public AudioClip    tronAttackSound;
    public AudioClip    scorpionShotsound;
    public AudioClip    airCarrierDieSound;
    
    
    public AudioClip    rifleShotSound;
    public AudioClip    assaultRifleShotSound;
    public AudioClip    sniperRifleShotSound;
    public AudioClip    shotGunShotSound;
    public AudioClip    grenadeLauncherShotSound;
    public AudioClip    machineGunShotSound;
    public AudioClip    rocketLauncherShotSound;
    public AudioClip    gatlingGunShotSound;
    public AudioClip    multipleRocketLauncherShotSound;
    
    public AudioClip    rifleReloadSound;
    public AudioClip    assaultRifleReloadSound;
    public AudioClip    sniperRifleReloadSound;
    public AudioClip    shotGunReloadSound;
    public AudioClip    grenadeLauncherReloadSound;
    public AudioClip    machineGunReloadSound;
    public AudioClip    rocketLauncherReloadSound;
    public AudioClip    gatlingGunReloadSound;
    public AudioClip    multipleRocketLauncherReloadSound;

    
    public AudioClip    portalOutSound;
    public AudioClip    weaponChangeSound;
    public AudioClip    triggerPullSound;
    public AudioClip    bulletDrop00SoundSound;
    public AudioClip    bulletDrop01SoundSound;
    public AudioClip    bigUnitPlopSound;
    public AudioClip    clayShotSound;
    public AudioClip    startShellShotSound;
    public AudioClip    mineDetectedSound;
    public AudioClip    squashedSound;
    public AudioClip    mucusSound;
    public AudioClip    bulletSpatterSound00;
    public AudioClip    bulletSpatterSound01;
    public AudioClip    bulletSpatterOnGroundSound;
    
    public AudioClip    bulletGroundHitSound;
    public AudioClip    bulletFleshHitSound;
    public AudioClip    fleshSpreadSound;
    public AudioClip    explosionSmallSound;
    public AudioClip    explosionBigSound;
    public AudioClip    nukeSound;
    
    public AudioClip    coinApperSound;
    public AudioClip    coinHitSound;
    public AudioClip    missionCompleted;
    
    public AudioClip    menuSound;
    public AudioClip    buttonOkSound;
    public AudioClip    buttonErrorSound;
    public AudioClip    buttonCompleted;
    

    public AudioSource  spinItemSource;
    public AudioClip    spinItemSound;
    public AudioClip    earnedSpinItemSound;

    protected Transform thisTransform;
    
    
    void Awake()  {
        this.thisTransform = this.transform;
        // Without this, the manager and its sources would be destroyed on the next scene load,
        // cutting music off mid-track.
        DontDestroyOnLoad(this.gameObject);
    }
    
    public void PlayFxSound(AudioClip fx)  {
        // Reads Global.fxVolume on every call, so a changed setting applies from the next sound
        // on.
        this.fxAudioSource.PlayOneShot(fx, (float)Global.fxVolume);
    }
    
    public void PlaySpinItemSound()  {
        // Returns early while the loop is already playing, so calling this every frame does not
        // restart it from the beginning.
        if(this.spinItemSource.isPlaying)
          return;
        this.spinItemSource.loop  = true;
        this.spinItemSource.clip  = this.spinItemSound;
        // Volume is taken once when the loop starts; later changes to fxVolume do not reach the
        // running loop.
        this.spinItemSource.volume= (float)Global.fxVolume;
        this.spinItemSource.Play();
    }
    
    public void StopLoopFxSound()  {
        // Stops only the looping spin source; one-shot effects on fxAudioSource keep playing.
        this.spinItemSource.Stop();
    }
        
    public void PlayBgm(BgmTypes bgmType)  {
        // PlayBgm(BgmTypes.BattleMusic), for example, starts element 3 if it is idle and stops
        // every other source that is playing. A track that is already playing keeps its position
        // instead of restarting.
        int idx = 0;
        foreach(AudioSource audioSource in this.bgmAudioSources)  {
            if(idx == (int)bgmType)  {
                if(false == audioSource.isPlaying)  {
                    audioSource.Play();
                }
            }
            else  {
                if(audioSource.isPlaying)  {
                    audioSource.Stop();
                }
            }
            ++idx;
        }
    }
    
    public void SetBgmVolume(int volume)  {
        foreach(AudioSource audioSource in this.bgmAudioSources)  {
            // AudioSource.volume ranges from 0 to 1, so an integer volume of 0 mutes the music and
            // 1 plays it at full.
            audioSource.volume      = (float)volume;
        }
    }
    
}
