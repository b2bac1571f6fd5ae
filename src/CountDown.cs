/*
 * Shows a start countdown on a TextMesh. Each string is displayed for one second, growing from its
 * default scale to double while fading from opaque to clear. Time is measured with
 * realtimeSinceStartup, so the count runs even when the game time scale is zero. CountdownIndex
 * equal to the array length means idle. ResetCountDown starts from the first entry, and
 * OnStartGame jumps to the last.
 */
using UnityEngine;

public class CountDown : SingletonBehaviour<CountDown> 
{
    /// <summary>
    /// The empty first entry gives one blank second before 3, 2, 1 and GO!!!, about five seconds in
    /// all.
    /// </summary>
    string[] CountdownStrings = new string[]{string.Empty, "3", "2", "1", "GO!!!"};
    public bool IsCounting;
    public TextMesh CounterMesh;

    int CountdownIndex;
    public float fCountDownTimer;
    public int ToCameraDistance = 100;
    public int VerticalPossitionOffset = 1;
    Vector3 vDefaultFontSize = Vector3.zero;
    Color TextMaterialColor;

    public bool DEBUG_StartCount ;
    public bool DEBUG_StartGame ;

    float _customDeltaTime;
    float _prevRealTimeSinceStartup;

    void Awake ()
    {
        CounterMesh= GetComponent<TextMesh>();
        TextMaterialColor = CounterMesh.renderer.sharedMaterial.GetColor("_Color");
        vDefaultFontSize = CounterMesh.transform.localScale;

        CountdownIndex = CountdownStrings.Length;
    }

    void Start ()
    {
        _prevRealTimeSinceStartup = Time.realtimeSinceStartup;
    }

    void Update ()
    {
        _customDeltaTime = (Time.realtimeSinceStartup - _prevRealTimeSinceStartup);
        _prevRealTimeSinceStartup = Time.realtimeSinceStartup;

        if (DEBUG_StartCount)
        {
            ResetCountDown();
            DEBUG_StartCount = false;
        }
        else if (DEBUG_StartGame)
        {
            OnStartGame();
            DEBUG_StartGame = false;
        }

        if (CountdownIndex < CountdownStrings.Length)
        {
            UpdateCountDown();
            IsCounting = true;
        }
        else
        {
            IsCounting = false;
        }
	
    }
    void LateUpdate()
    {
        
    }

    //_______________________________________
    void CleanCountDown()
    {
        CountdownIndex = CountdownStrings.Length;
        fCountDownTimer = 0f;
        TextMaterialColor.a = 0;
        CounterMesh.renderer.material.SetColor("_Color", TextMaterialColor);

 
        
    }

    //_______________________________________
    void ResetCountDown()
    {
        CountdownIndex = 0;
        fCountDownTimer = 0f;
        TextMaterialColor.a = 0;
        CounterMesh.renderer.material.SetColor("_Color", TextMaterialColor);
    }

    //_______________________________________
    bool UpdateCountDown()
    {
        fCountDownTimer += _customDeltaTime;

        // On reaching one second the timer restarts at zero and drops the overshoot, so a frame
        // that brings it to 1.03 s loses 0.03 s.
        if (fCountDownTimer >= 1)
        {
            CountdownIndex++;
            fCountDownTimer = 0;
        }

        if (CountdownIndex < CountdownStrings.Length)
        {
            CounterMesh.text = CountdownStrings[CountdownIndex];

            // Halfway through an entry the text is 1.5 times its default scale, with alpha 0.5.
            CounterMesh.transform.localScale = vDefaultFontSize + vDefaultFontSize * fCountDownTimer;

            TextMaterialColor.a = 1 - Mathf.Clamp01(fCountDownTimer);
            CounterMesh.renderer.sharedMaterial.SetColor("_Color", TextMaterialColor);


            return true;
        }
        else
        {
            // Past the last entry the text is made fully transparent and false is returned. Update
            // still sets IsCounting true for this frame and false on the next.
            TextMaterialColor.a = 0;
            CounterMesh.renderer.sharedMaterial.SetColor("_Color", TextMaterialColor);
        }   

        return false;
    }

    //_______________________________________
    public void OnStartCountDown()
    {
        ResetCountDown();
    }

    //_______________________________________
    public void OnStartGame()
    {
        ResetCountDown();
        // Skips straight to GO!!!, which still plays its full one-second grow and fade.
        CountdownIndex = CountdownStrings.Length - 1;
    }
}
