/*
 * Runs the pouring mini-game on a UI canvas. On enable it empties the glass, slides the tap, glass
 * and ruler in with DOTween, and unlocks input when the ruler rotation finishes. While Throw is
 * held the stream widens, and beer and foam rise, split by the glass tilt. When their combined
 * height reaches 340, input locks and the glass rotates back. After that the score is computed
 * from the beer height, shown, and the UI slides out. The final tween disables the object and
 * raises OnZapfingFinished. The score stays in the static sLastBeerScore.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

public class BeerGame : MonoBehaviour {

    /// <summary>
    /// Static so BeerPanel and GameManager can read it after this object has been disabled.
    /// </summary>
    public static float sLastBeerScore = 0f;
    /// <summary>
    /// BeerPanel assigns its handler to this and GameManager adds one, so both run when a pour
    /// ends.
    /// </summary>
    public static UnityAction OnZapfingFinished = () => { };

    public float FillSpeed = 80f;
    public BeerGlass Glass;
    public RectTransform Stream;
    public Image BeerLevel;
    public Image FoamLevel;

    [Header ("UIstuff")]
    public RectTransform GlassRt;
    public RectTransform Ruler;
    public RectTransform Hahn;
    public Text ScoreText;

    private float _streamWidth;
    private float _streamWidthVelo;

    /// <summary>
    /// Fraction of each frame's fill that becomes beer; the rest, 1 minus this, becomes foam.
    /// </summary>
    private float _beerFoamDistribution = 0.5f;
    private bool _beerFlows = false;
    Vector2 _oneUp = new Vector2(0,1);

    private const float _maxBeerFoamHeight = 340;

    public float BeerFoamLevelHeight {
        get {
            return BeerLevel.rectTransform.sizeDelta.y + FoamLevel.rectTransform.sizeDelta.y;
        }
    }

    private bool _inputLock = false;
    private bool _doneRoutineCalled = false;

    private AudioSource _audio;

    private const float IDEAL_BEER_HEIGHT = 250f;

    private void OnEnable ()
    {
        Stream.sizeDelta = new Vector2(0, Stream.sizeDelta.y);
        // Input stays locked until the ruler rotation tween completes.
        _inputLock = true;
        _doneRoutineCalled = false;

        _audio = GetComponent<AudioSource>();
        _audio.Stop();

        // Init Values
        BeerLevel.rectTransform.sizeDelta = new Vector2(BeerLevel.rectTransform.sizeDelta.x, 0);
        FoamLevel.rectTransform.sizeDelta = new Vector2(FoamLevel.rectTransform.sizeDelta.x, 0);
        ScoreText.rectTransform.anchoredPosition = new Vector2(0, 500);
        Hahn.anchoredPosition = new Vector2(-54, 350);
        GlassRt.anchoredPosition = new Vector2(-120, -350);
        Ruler.anchoredPosition = new Vector2(145, -30);
        Ruler.localEulerAngles = new Vector3(0, 0, -90);
        // Animations.
        Hahn.DOAnchorPos(new Vector2(-54, 37), 0.7f, true).SetEase(Ease.OutSine);
        GlassRt.DOAnchorPos(new Vector2(-120, 60), 0.5f, true).SetEase(Ease.OutSine);
        Ruler.DOAnchorPos(new Vector2(145, 0), 0.5f, true).SetEase(Ease.OutSine);
        Ruler.DORotate(Vector2.zero, 0.8f).SetEase(Ease.OutBounce).OnComplete(()=> {
            _inputLock = false;
        });

    }	
	// Update is called once per frame
	void Update ()
    {
        if(!_inputLock)
        Glass.Rotate(Input.GetAxis("Horizontal"));

        // Stays false after the glass is full, because UpdateBeerPouringFinished sets _inputLock.
        _beerFlows = (Input.GetButton("Throw") && !_inputLock);

        // sounds
        if(_beerFlows && !_audio.isPlaying) {
            _audio.Play();
        }

        if (!_beerFlows && _audio.isPlaying) {
            _audio.Pause();
        }

        UpdateStreamWidth();
        // Runs before UpdateBeerLevels, so this frame's fill already uses the current tilt.
        UpdateBeerFoamDistribution();
        UpdateBeerLevels();
        UpdateBeerPouringFinished();
	}

    private void UpdateStreamWidth()
    {
        // Eases the width toward 20 while pouring and 0 otherwise, with 0.1 s smoothing and a
        // speed cap of 100.
        _streamWidth = Mathf.SmoothDamp(_streamWidth, _beerFlows ? 20 : 0, ref _streamWidthVelo, 0.1f, 100);
        Stream.sizeDelta = new Vector2(_streamWidth, Stream.sizeDelta.y);
    }

    void UpdateBeerLevels()
    {
        if (_beerFlows)
        {
            // With FillSpeed 80 and distribution 0.5, beer and foam each rise by 40 units per
            // second.
            BeerLevel.rectTransform.sizeDelta += _oneUp * Time.deltaTime * FillSpeed * _beerFoamDistribution;
            FoamLevel.rectTransform.sizeDelta += _oneUp * Time.deltaTime * FillSpeed * (1-_beerFoamDistribution);
        }
    }

    void UpdateBeerFoamDistribution()
    {
        // Maps the tilt from -10..55 to 0..1. At 22.5 degrees this gives (22.5+10)/65 = 0.5, so
        // more tilt means more beer and less foam.
        _beerFoamDistribution = faktorAusProzentualenAnteilen(-10, 55, Glass.CurrentAngle);
    }

    void UpdateBeerPouringFinished()
    {
        if(BeerFoamLevelHeight >= _maxBeerFoamHeight)
        {
            _beerFlows = false;
            _inputLock = true;

            if (Glass.CurrentAngle > 0)
            {
                // The direction stays set on the glass, so it keeps turning back until
                // CurrentAngle is no longer above 0.
                Glass.Rotate(-1);
            }
            else if(!_doneRoutineCalled)
            {
                // The flag keeps later frames from scheduling a second DoneRoutine while the level
                // stays full.
                _doneRoutineCalled = true;
                Invoke("DoneRoutine", 0.5f);
            }
        }
    }

    private void DoneRoutine()
    {
        sLastBeerScore = CalculateScore();
        Debug.Log(sLastBeerScore);

        // Rounded up, so a score of 29.6 shows as 30%.
        ScoreText.text = Mathf.Ceil(sLastBeerScore).ToString("0") + "%";
        ScoreText.rectTransform.DOAnchorPos(Vector2.zero, 0.5f, true).SetEase(Ease.OutBack).OnComplete(()=> {
            Invoke("Exit", 1f);
        });
    }

    /// <returns>returns 0-100 as a float</returns>
    private float CalculateScore()
    {
        // Only the beer height counts, not the foam. At a height of 250 the score is 100. At 125,
        // denom is 1.5 and the score is about 29.6. At 0 or 500, denom is 2 and the score is 12.5.
        float dif = Mathf.Abs(IDEAL_BEER_HEIGHT - BeerLevel.rectTransform.sizeDelta.y);
        float denom = 1 + (dif / IDEAL_BEER_HEIGHT);
        return 100f / (denom*denom*denom);
    }

    private void Exit()
    {
        Hahn.DOAnchorPos(new Vector2(-54, 350), 0.7f, true).SetEase(Ease.OutSine);
        GlassRt.DOAnchorPos(new Vector2(-120, -350), 0.5f, true).SetEase(Ease.OutSine);
        ScoreText.rectTransform.DOAnchorPos(new Vector2(0, -500), 0.5f, true).SetEase(Ease.OutBack);
        Ruler.DOAnchorPos(new Vector2(145, -30), 0.5f, true).SetEase(Ease.OutSine);
        Ruler.DORotate(new Vector3(0,0,-90), 0.8f).SetEase(Ease.OutBounce).OnComplete(()=> {
            // Deactivating before the event means the next activation runs OnEnable and resets the
            // game.
            gameObject.SetActive(false);
            OnZapfingFinished.Invoke();
        });

    }

    /// <summary>
    /// Linear position of vergleichsWert between vonWert and bisWert, clamped to 0..1. An empty
    /// range returns 1 instead of dividing by zero.
    /// </summary>
    public static float faktorAusProzentualenAnteilen(float vonWert, float bisWert, float vergleichsWert)
    {
        if(vergleichsWert < vonWert)
        {
            return 0;
        }
        if(vergleichsWert > bisWert)
        {
            return 1;
        }

        if (bisWert - vonWert == 0)
        {
            return 1;
        }
        return (vergleichsWert - vonWert) / (bisWert - vonWert);
    }

}
