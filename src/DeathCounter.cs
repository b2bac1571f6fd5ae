/*
 * Runs the revive panel. OnShow slides it on local y from hideOffset to showOffset over
 * panelShowTime with a sine ease. It then counts CountTime seconds down on counterMesh and loads
 * the menu at zero. The texts offer a revive diamond or, when the player has none, a purchase.
 * OnHide snaps the panel back and stops the count.
 */
using UnityEngine;

public class DeathCounter : MonoBehaviour 
{
    public float CountTime = 10f;
    private float _countTimer;

    public TextMesh counterMesh;
    public TextMesh immortalCounter;

    public float panelShowTime = 2f;
    private float _panelShowTimer ;

    public float hideOffset = 5; 
	private Vector3 localPosition = Vector3.zero ;

    public bool isShown = false;

    public float showOffset;

    public TextMesh InfoText1;
    public TextMesh InfoText2;

    public bool NoDiamonds;

    void Awake () 
    {
        localPosition = transform.localPosition ;
        localPosition.y = hideOffset ;
        transform.localPosition = localPosition;

    }

    void Start () 
    {

    }

    void Update () 
    {
        if(_panelShowTimer > 0) 
        {
            _panelShowTimer -= Time.deltaTime;
            float percent = 1- _panelShowTimer / panelShowTime;
            localPosition.y = Mathf.Lerp(hideOffset, showOffset, Mathf.Sin(Mathf.PI*0.5f*percent) );
            transform.localPosition = localPosition;

            // The countdown starts only once the slide has finished.
            if(_panelShowTimer <= 0) 
            {
                isShown = true;
            }
        }
		
		if(isShown) 
		{
			_countTimer -= Time.deltaTime;
			// Format "0" rounds, so 9.6 seconds left shows 10, and 0 shows only in the last half
			// second.
			counterMesh.text = _countTimer.ToString("0");

            if (_countTimer <= 0)
            {
                GameManager.LoadMenu();
            }
		}
    }

    public void OnShow(bool noDiamonds)
    {
        NoDiamonds = noDiamonds;

        

        if(!noDiamonds)
        {
            immortalCounter.text = UserData.upgradeLevel_diamonds.ToString();
            isShown = false;
            _panelShowTimer = panelShowTime;
            _countTimer = CountTime;   
            counterMesh.text = _countTimer.ToString("0");
            // Re-reads the current position, so the slide keeps the panel's present x and z and
            // only moves y.
            localPosition = transform.localPosition;

            InfoText1.text = "Use Revive Diamond?";
            InfoText2.text = "Tap To Continue:";
        }
        else
        {
            immortalCounter.text = string.Empty;
            isShown = false;
            _panelShowTimer = panelShowTime;
            _countTimer = CountTime;   
            counterMesh.text = _countTimer.ToString("0");
            localPosition = transform.localPosition;

            InfoText1.text = "Get diamonds for revive!";
            InfoText2.text = "Tap To Buy:";
        }
    }

    public void OnHide()
    {
        isShown = false;
        _panelShowTimer = 0;
        localPosition.y = hideOffset;
        transform.localPosition = localPosition;
    }
}
