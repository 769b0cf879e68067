using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

//Keeps track of the score. Feel free to keep adding more score related stuff here
public class ScoreController : MonoSingleton<ScoreController>
{
    public delegate void ScoreEvent(int x);
    public static event ScoreEvent OnHighscore;
    public static event ScoreEvent OnScore;
    public static event ScoreEvent OnCurrentScore;

    [SerializeField]
    private TextMeshProUGUI _scoreLabel = null;


    private int _currentScore;
    
    private bool _highscore;



    public int CurrentScore
    {
        get { return _currentScore; }
    }
    public bool Highscore
    {
        get { return _highscore; }
    }

    protected override void Awake()
    {
        base.Awake();

        _currentScore = 0;
        _scoreLabel.text = _currentScore.ToString();
    }

	private void OnEnable()
	{
		GameController.OnStart += GameStart;
		GameController.OnLose += GameOver;
		GameController.OnReset += GameReset;
        PlayerController.OnPickup += Pickup;
   
	}

	private void OnDisable()
	{
		GameController.OnStart -= GameStart;
		GameController.OnLose -= GameOver;
		GameController.OnReset -= GameReset;
        PlayerController.OnPickup -= Pickup;

	}
    
  
	public void GameStart()
	{
		
	}

	private void GameOver()
    {
        if (OnScore != null)
        {
            OnScore(_currentScore);
        }

        // The stored high score is only written when strictly beaten; a tie leaves _highscore
        // false.
        if(_currentScore > MonoSingleton<PersistenceEngine>.Instance.HighScore)
        {
            _highscore = true;

            //Here we handle the high score event
            if (OnHighscore != null)
            {
                OnHighscore(_currentScore);
            }

            MonoSingleton<PersistenceEngine>.Instance.HighScore = _currentScore;
        }
    }

    private void GameReset()
    {
        _currentScore = 0;
        _scoreLabel.text = _currentScore.ToString();
        _highscore = false;
    }

    private void AddScore()
    {
        
        _currentScore++;
        _scoreLabel.text = _currentScore.ToString();

        //Here we handle the score event, so add more stuff here
        if (OnCurrentScore != null)
        {
            OnCurrentScore(_currentScore);
        }
    }

	private void Pickup()
	{
	
	}

    //Animates the 2 labels. Feel free to use this method or create a new one
    IEnumerator AnimateLabel(int from, int to, TextMeshProUGUI label, float delay = 0)
    {
        //Have a delay?
        if(delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }

        float totalTime = 0.5f;
        int amountAdded = to - from;
        // Frames are estimated from the current frame time: 0.5 s at 60 fps gives 30 frames.
        int frames = (int)(totalTime / Time.deltaTime);
        // When the step is under 1 per frame it counts by 1 over `to - from` frames instead. If
        // from equals to, this divides by zero.
        int amountPerFrame = amountAdded / frames;
        if(amountPerFrame == 0)
        {
            amountPerFrame = 1;
            frames = amountAdded;
        }
        int originalAmount = from;
        for (int x = 0;x < frames;x++)
        {
            originalAmount += amountPerFrame;
            label.text = "$" + originalAmount;
            yield return null;
        }
        label.text = "$" + to;
    }

    //As this coroutine does not require any outside input, simply call this method to start the coroutine
    public void AnimateLabelCount(int from, int to, TextMeshProUGUI label, float delay = 0)
    {
        StartCoroutine(AnimateLabel(from,to,label,  delay));
    }
}
