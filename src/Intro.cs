/*
 * Plays a timed two-scene intro cutscene and then hands off to the "map" level. Start hides the
 * objects revealed later, starts the fog drift and launches PlayIntro. PlayIntro steps through
 * fixed waits, and at each cue it reveals a caption letter by letter, plays sound groups, and
 * drives sprites, Spine animations, lightning and particles with DOTween. Complete fades the Black
 * overlay in before loading the map, while Skip loads it at once; both first disable the skip
 * button's collider. OnDisable fades the wind, narration and fire sound groups and kills all
 * tweens.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;
using DG.Tweening;
using DigitalRuby.ThunderAndLightning;
using Thinksquirrel.CShake;

public class Intro : MonoBehaviour {
    public GameObject Fog1;
    public GameObject Fog2;
    public GameObject Fog3;

    public GameObject Intro1;
    public SpriteRenderer Intro2;
    public GameObject Chain1;
    public GameObject Chain2;
    public GameObject Chain1Particle;
    public GameObject Chain2Particle;
    /// <summary>
    /// Lit and stopped in reverse index order, so the last entry starts first. Each entry adds 0.4
    /// s to the coroutine, so N entries delay the next cue by N × 0.4 s.
    /// </summary>
    public List<ParticleSystem> FireList = new List<ParticleSystem>();
    /// <summary>
    /// Scene-one captions. PlayIntro shows only one of them at a time and hides the previous one
    /// before activating the next.
    /// </summary>
    public TMPro.TextMeshPro intro1_1;
    public TMPro.TextMeshPro intro1_2;
    public TMPro.TextMeshPro intro1_3;

    public TMPro.TextMeshPro intro2_1;
    public TMPro.TextMeshPro intro2_2;
    public TMPro.TextMeshPro intro2_3;

    public SkeletonAnimation Spine;
    public SkeletonAnimation Spine2;

    /// <summary>
    /// Acts as the teleport effect. Desintegration is tweened toward 0 before Spine2 appears, and
    /// toward 1 after Spine2 fades out.
    /// </summary>
    public _2dxFX_DesintegrationFX Sprite2;

    /// <summary>
    /// Radius is set to 0 in Start, so no bolt shows until PlayIntro grows it.
    /// </summary>
    public LightningBoltShapeSphereScript Light;

    public CameraShake CameraShake;

    public SkeletonAnimation Knight;
    public SkeletonAnimation Hero2;
    public SkeletonAnimation Hero3;
    public SkeletonAnimation Hero4;
    public SkeletonAnimation Hero5;

    /// <summary>
    /// Full-screen overlay. It fades from opaque to clear at the start, and from clear to opaque in
    /// Complete.
    /// </summary>
    public tk2dSprite Black;
    public GameObject btSkip;

    void Start()
    {
        // Hides everything PlayIntro reveals later, so the first frame shows only scene one.
        Intro2.gameObject.SetActive(false);
        intro1_1.gameObject.SetActive(false);
        intro1_2.gameObject.SetActive(false);
        intro1_3.gameObject.SetActive(false);
        Spine.AnimationName="Intro1_Anime1";

        // Every layer heads for x = -2000 but takes 80, 100 or 120 s, so the layers drift at
        // different speeds.
        Fog1.transform.DOMoveX(-2000, 80);
        Fog2.transform.DOMoveX(-2000, 100);
        Fog3.transform.DOMoveX(-2000, 120);

        Light.Radius = 0;

        Knight.gameObject.SetActive(false);
        Hero2.gameObject.SetActive( false);
        Hero3.gameObject.SetActive( false);
        Hero4.gameObject.SetActive(false);
        Hero5.gameObject.SetActive(false);

        // Pushes the skip button 500 units to the right. PlayIntro slides it back with a relative
        // -500 once the opening fade ends.
        btSkip.transform.Translate(500, 0, 0);

        StartCoroutine(PlayIntro());
        Main.main.FadeOutBlack(() => { });
    }

    void OnDisable()
    {
        // Fades the sound groups to silence over 1–2 s instead of cutting them off. KillAll then
        // stops every tween without completing it, so pending OnComplete callbacks do not run.
        MasterAudio.FadeSoundGroupToVolume("sfx_wind", 0, 1);
        MasterAudio.FadeSoundGroupToVolume("intro1", 0, 2);
        MasterAudio.FadeSoundGroupToVolume("intro2", 0, 2);
        MasterAudio.FadeSoundGroupToVolume("intro3", 0, 2);
        MasterAudio.FadeSoundGroupToVolume("intro4", 0, 2);
        MasterAudio.FadeSoundGroupToVolume("intro5", 0, 2);
        MasterAudio.FadeSoundGroupToVolume("intro6", 0, 2);
        MasterAudio.FadeSoundGroupToVolume("sfx_fireplace", 0, 2);
        MasterAudio.FadeSoundGroupToVolume("sfx_flame", 0, 2);
        DG.Tweening.DOTween.KillAll();
    }

    IEnumerator PlayIntro()
    {
        // Waits 0.02 s before playing the wind sound and raising its volume.
        yield return new WaitForSeconds(0.02f);
        MasterAudio.PlaySound("sfx_wind");
        MasterAudio.FadeSoundGroupToVolume("sfx_wind", 1, 1);

        Black.gameObject.SetActive(true);
        Black.color = new Color(0, 0, 0, 1f);
        // Alpha goes from 1 to 0 over 4 s, and the overlay is deactivated when it reaches 0. The 4
        // s wait below holds the first caption until the fade ends.
        DOTween.ToAlpha(() => Black.color, x => Black.color = x, 0, 4).SetEase(Ease.Linear).OnComplete(() =>
        {
            Black.gameObject.SetActive(false);
        });
        yield return new WaitForSeconds(4);

        
        // SetRelative makes -500 an offset from the current local x, which undoes Start's +500.
        btSkip.transform.DOLocalMoveX(-500, 1).SetRelative().SetEase(Ease.OutBack);
        intro1_1.gameObject.SetActive(true);
        MasterAudio.PlaySound("intro1");
        // Caption reveal pattern: maxVisibleCharacters is reset to 0, then tweened linearly to the
        // text length. For example, a 50-character line over 10 s shows 5 characters per second.
        intro1_1.maxVisibleCharacters = 0;
        intro1_1.DOMaxVisibleCharacters(intro1_1.text.Length,10).SetEase(Ease.Linear);

        Intro1.transform.DOScale(Vector3.one, 10).SetEase(Ease.InOutSine);
        Intro1.transform.DOLocalMove(Vector3.zero, 10).SetEase(Ease.InOutSine);

        // The 15 s wait outlasts the 10 s reveal and zoom, so the full text stays on screen for
        // about 5 s.
        yield return new WaitForSeconds(15);
        intro1_1.gameObject.SetActive(false);
        intro1_2.gameObject.SetActive(true);
        MasterAudio.PlaySound("intro2");
        intro1_2.maxVisibleCharacters = 0;
        intro1_2.DOMaxVisibleCharacters(intro1_2.text.Length,  5).SetEase(Ease.Linear);

        MasterAudio.PlaySound("sfx_thunder");
        Spine.AnimationName = "Intro1_Anime2";

        // The radius grows from 0 to 4 over 6 s. The radius tween at the chain break starts 9 s
        // later, from wherever this one ended, and runs to 7 over 20 s.
        DOTween.To(() => Light.Radius, x => Light.Radius = x, 4f, 6f);
        MasterAudio.PlaySound("sfx_thunderbig");
        CameraShake.ShakeAll();

        yield return new WaitForSeconds(9);
        MasterAudio.PlaySound("sfx_chain_break");
        MasterAudio.PlaySound("sfx_thunderbig");

        DOTween.To(() => Light.Radius, x => Light.Radius = x, 7, 20);
        DOTween.To(() => Light.Generations, x => Light.Generations = x, 5, 20);
        DOTween.To(() => Light.ChaosFactor, x => Light.ChaosFactor = x, 0.4f, 20);

        Chain1.gameObject.SetActive(false);
        Chain2.gameObject.SetActive(false);
        Chain1Particle.gameObject.SetActive(true);
        Chain2Particle.gameObject.SetActive(true);

        intro1_2.gameObject.SetActive(false);
        intro1_3.gameObject.SetActive(true);
        MasterAudio.PlaySound("intro3");
        intro1_3.maxVisibleCharacters = 0;
        intro1_3.DOMaxVisibleCharacters(intro1_3.text.Length,  7).SetEase(Ease.Linear);

        Spine.AnimationName = "Intro1_Anime3";



        // The fourth argument delays playback, so this thunder sounds 5 s after the cue, at the
        // same moment as the unargumented call after the next wait.
        MasterAudio.PlaySound("thunder_intense_6",1, null,5);
        CameraShake.ShakeAll();

        yield return new WaitForSeconds(5);
        MasterAudio.PlaySound("thunder_intense_6");
        yield return new WaitForSeconds(2);
        MasterAudio.PlaySound("sfx_thunder");
        yield return new WaitForSeconds(3);
        MasterAudio.PlaySound("thunder_intense_6");
        yield return new WaitForSeconds(2);
        MasterAudio.PlaySound("sfx_thunder");
        yield return new WaitForSeconds(3);
        MasterAudio.PlaySound("thunder_intense_6");
        CameraShake.ShakeAll();

        yield return new WaitForSeconds(1);
        CameraShake.ShakeAll();
        MasterAudio.PlaySound("sfx_thunder");
        MasterAudio.PlaySound("sfx_evil");
        // A quick 0.7 s push-in to 2.2× scale, timed with the shake and evil sound.
        Intro1.transform.DOScale(Vector3.one * 2.2f, 0.7f).SetEase(Ease.OutSine);
        Intro1.transform.DOLocalMove(new Vector3(0, -178, 24), 0.7f).SetEase(Ease.OutSine);

        yield return new WaitForSeconds(4);
        intro1_3.gameObject.SetActive(false);
        Intro2.gameObject.SetActive(true);
        // Intro2 starts fully transparent and fades in over 1 s, while Intro1 is hidden at once.
        Intro2.color = new Color(1, 1, 1, 0);
        Intro2.DOFade(1, 1);
        Intro1.gameObject.SetActive(false);

        MasterAudio.FadeSoundGroupToVolume("sfx_wind", 0, 2);

        yield return new WaitForSeconds(1.1f);
        Sprite2.gameObject.SetActive(true);
        MasterAudio.PlaySound("sfx_teleport");
        DOTween.To(() => Sprite2.Desintegration, x => Sprite2.Desintegration = x, 0, 3);
        // Both tweens last 3 s. When the Seed tween finishes, Spine2 takes over: Intro2_Anime1
        // plays once, then Intro2_Anime2 loops.
        DOTween.To(() => Sprite2.Seed, x => Sprite2.Seed = x, 0.97f, 3).OnComplete(() =>
        {
            Sprite2.gameObject.SetActive(false);
            Spine2.gameObject.SetActive(true);
            Spine2.state.SetAnimation(0, "Intro2_Anime1", false);
            Spine2.state.AddAnimation(0, "Intro2_Anime2", true, 0);
        });

        intro2_1.gameObject.SetActive(true);
        MasterAudio.PlaySound("intro4",1, null,2);
        intro2_1.maxVisibleCharacters = 0;
        // The 2 s SetDelay matches the 2 s sound delay above, so the text and voice start
        // together.
        intro2_1.DOMaxVisibleCharacters(intro2_1.text.Length, 5).SetEase(Ease.Linear).SetDelay(2);

        yield return new WaitForSeconds(4);
        MasterAudio.PlaySound("sfx_fireplace");
        MasterAudio.PlaySound("sfx_flame");
        // Each fire is activated and played, with 0.4 s between fires.
        for (int i = FireList.Count - 1; i >= 0; i--)
        {
            ParticleSystem ps = FireList[i];
            ps.gameObject.SetActive(true);
            ps.Play();
            yield return new WaitForSeconds(0.4f);
        }

        // The scale lasts 9 s. The first move takes 4.5 s, and the second starts 5.5 s in and
        // takes 4.5 s, so the view rests 1 s at (120, 200) and ends at 10 s.
        Intro2.transform.DOScale(Vector3.one * 1.5f, 5+4);
        Intro2.transform.DOLocalMove(new Vector3(120, 200, 0), 4.5f);
        Intro2.transform.DOLocalMove(new Vector3(-40, 200, 0), 4.5f).SetDelay(1+4.5f).SetEase(Ease.InOutSine);
        
        
        yield return new WaitForSeconds(3);


        yield return new WaitForSeconds(1);
        intro2_1.gameObject.SetActive(false);
        intro2_2.gameObject.SetActive(true);
        MasterAudio.PlaySound("intro5");
        intro2_2.maxVisibleCharacters = 0;
        intro2_2.DOMaxVisibleCharacters(intro2_2.text.Length, 5).SetEase(Ease.Linear);
        yield return new WaitForSeconds(6);


        Intro2.transform.DOScale(Vector3.one, 1);
        Intro2.transform.DOLocalMove(new Vector3(0, 110, 0), 1);
        Sprite2.gameObject.SetActive(true);
        // Sprite2 alpha rises 0→1 while Spine2's skeleton alpha falls 1→0 over the same 0.5 s. The
        // two cross-fade, and Spine2 is deactivated at the end.
        Sprite2._Alpha = 0;
        DOTween.To(() => Sprite2._Alpha, x => Sprite2._Alpha = x, 1, 0.5f);
        DOTween.To(() => Spine2.Skeleton.A, x => Spine2.Skeleton.A = x, 0, 0.5f).OnComplete(() =>
        {
            Spine2.gameObject.SetActive(false);
        });
        yield return new WaitForSeconds(0.5f);
        MasterAudio.PlaySound("sfx_teleport");
        // Dissolves Sprite2 over 3 s, as the reverse of the earlier appearance.
        DOTween.To(() => Sprite2.Desintegration, x => Sprite2.Desintegration = x, 1, 3);


        yield return new WaitForSeconds(1);
        intro2_2.gameObject.SetActive(false);
        intro2_3.gameObject.SetActive(true);
        MasterAudio.PlaySound("intro6");
        intro2_3.maxVisibleCharacters = 0;
        intro2_3.DOMaxVisibleCharacters(intro2_3.text.Length, 10).SetEase(Ease.Linear);

        yield return new WaitForSeconds(1);
        MasterAudio.FadeSoundGroupToVolume("sfx_flame",0,3);
        // Stop lets the existing fire particles finish instead of vanishing. The flame and
        // fireplace sounds fade over 3 s and 2 s.
        for (int i = FireList.Count - 1; i >= 0; i--)
        {
            ParticleSystem ps = FireList[i];
            ps.Stop();
        }
        MasterAudio.FadeSoundGroupToVolume("sfx_fireplace", 0, 2);

        yield return new WaitForSeconds(2);
        // Alpha is zeroed before activation, so no hero flashes at full opacity for a frame.
        Knight.Skeleton.A = 0;
        Knight.gameObject.SetActive(true);
        Hero2.Skeleton.A = 0;
        Hero2.gameObject.SetActive(true);
        Hero3.Skeleton.A = 0;
        Hero3.gameObject.SetActive(true);
        Hero4.Skeleton.A = 0;
        Hero4.gameObject.SetActive(true);
        Hero5.Skeleton.A = 0;
        Hero5.gameObject.SetActive(true);


        MasterAudio.PlaySound("sfx_teleport");
        // Five teleport sounds at delays of 0–4 s line up with the five alpha tweens delayed 0–4
        // s. Each tween takes 2 s, so the last hero is fully visible 6 s after this cue.
        MasterAudio.PlaySound("sfx_teleport",1,null,1);
        MasterAudio.PlaySound("sfx_teleport",1,null,2);
        MasterAudio.PlaySound("sfx_teleport",1,null,3);
        MasterAudio.PlaySound("sfx_teleport",1,null,4);
        DOTween.To(() => Knight.Skeleton.A, x => Knight.Skeleton.A = x, 1, 2);
        DOTween.To(() => Hero2.Skeleton.A, x => Hero2.Skeleton.A = x, 1, 2).SetDelay(1);
        DOTween.To(() => Hero3.Skeleton.A, x => Hero3.Skeleton.A = x, 1, 2).SetDelay(2);
        DOTween.To(() => Hero4.Skeleton.A, x => Hero4.Skeleton.A = x, 1, 2).SetDelay(3);
        DOTween.To(() => Hero5.Skeleton.A, x => Hero5.Skeleton.A = x, 1, 2).SetDelay(4);



        // Holds the final lineup for 10 s, then fades out through Complete.
        yield return new WaitForSeconds(10);
        Complete();
    }

    public void Complete()
    {
        // Disabling the collider keeps the skip button from running Skip during the 3 s fade.
        btSkip.GetComponent<BoxCollider>().enabled = false;
        Black.gameObject.SetActive(true);
        Black.color = new Color(0, 0, 0, 0);
        // Black fades from clear to opaque over 3 s, and the map load is requested only when the
        // fade completes.
        DOTween.ToAlpha(() => Black.color, x => Black.color = x, 1, 3).SetEase(Ease.Linear).OnComplete(() =>
        {
            Loading.instance.LoadLevel("map", true);
        });
    }

    public void Skip()
    {
        // Same opening steps as Complete, but no fade runs; the map load is requested immediately.
        btSkip.GetComponent<BoxCollider>().enabled = false;
        Black.gameObject.SetActive(true);
        Black.color = new Color(0, 0, 0, 0);
        Loading.instance.LoadLevel("map", true);
    }

    void Update()
    {
    }
}
