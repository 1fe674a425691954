/*
 * Pauses or resumes whichever supported components sit on the same GameObject: a map script, a
 * tk2d sprite animator, an Animator, camera controllers, world-map and level-select scripts and
 * fade helpers. Each is fetched with GetComponent and skipped when absent, so one Pause fits an
 * object with any mix of them. UserGui collects the Pause instances present at its Start and calls
 * PauseMe on each when a menu opens or closes.
 */
using UnityEngine;

public class Pause : MonoBehaviour
{
    public bool pauseAnimationOnStart = false;

    void Start()
    {
        // Lets an object begin frozen without any caller having to pause it.
        if (pauseAnimationOnStart)
        {
            PauseMe(true);
        }
    }

    public void PauseMe(bool _input)
    {
		map _mapScript = GetComponent<map>();
		if(_mapScript)
		{
			_mapScript.PauseMe(_input);
		}
		
		
		tk2dSpriteAnimator _spriteAnimator = GetComponent<tk2dSpriteAnimator>();
		if( _spriteAnimator)
		{		
		if (_input==true)
            {
                _spriteAnimator.Pause();
            }
            else
            {
                _spriteAnimator.Resume();
            }
            
            
        }
        // Animator has no pause call, so speed 0 freezes it.
        Animator _animatorComponent = GetComponent<Animator>();
        if (_animatorComponent)
        {
            if (_input)
            {
                _animatorComponent.speed = 0;
            }
           
        }
        // Resuming sets speed to 1 whatever value the Animator had before it was paused.
        if (_animatorComponent && !_input)
        {
            _animatorComponent.speed = 1;
        }





        WorldMap _worldScript = GetComponent<WorldMap>();
        if (_worldScript)
        {
				
			_worldScript.SetPaused(_input);
  
        }

        CamController _camController = GetComponent<CamController>();
        if (_camController)
        {
            _camController.SetPaused(_input);
        }

        LevelSelectManager _lsm = GetComponent<LevelSelectManager>();
        if (_lsm)
        {
            _lsm.SetPaused(_input);
        }

        CardCam _cardCamComponent = GetComponent<CardCam>();
        if (_cardCamComponent)
        {
            _cardCamComponent.SetPaused(_input);
        }

        TriggerUserState _tUser = GetComponent<TriggerUserState>();
        if (_tUser)
        {
            _tUser.SetPaused(_input);
        }


        FadeAwayAfterClick _fade = GetComponent<FadeAwayAfterClick>();
        if (_fade)
        {
            _fade.SetPaused(_input);
        }
        FadeAwayOnAction _fadeOn = GetComponent<FadeAwayOnAction>();
        if (_fadeOn)
        {
            _fadeOn.SetPaused(_input);
        }

        WorldMapLevelInfoLabel _infoLabel = GetComponent<WorldMapLevelInfoLabel>();
        if (_infoLabel)
        {
            // This label's method is named Pause rather than SetPaused, but it takes the same
            // flag.
            _infoLabel.Pause(_input);
        }

        WorldSelectButton _world = GetComponent<WorldSelectButton>();
        if (_world)
        {
            _world.SetPaused(_input);
        }

        WorldSelectBonus _bonus = GetComponent<WorldSelectBonus>();
        if (_bonus)
        {
            _bonus.SetPaused(_input);
        }

        CamControllerV03 _camV03 = GetComponent<CamControllerV03>();
        if (_camV03)
        {
            _camV03.SetPaused(_input);
        }

    }


}
