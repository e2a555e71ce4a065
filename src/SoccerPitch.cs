/*
 * Runs one match: it builds the playing area, places the ball, creates the teams and timer, and
 * advances them from DoUpdate. After a two-second real-time delay, each unpaused update ticks the
 * timer and teams and checks both goals. A goal starts the scoring team's celebration, and when
 * time runs out the match is extended, switched to golden goal or ended. OnCelebrateOver hands the
 * ball to a keeper and restarts or ends play. The red team may be absent, so most members check it
 * for null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SoccerPitch
{
    public enum GameVariants {
    	A,
    	B
    }
    
  /// <summary>
  /// These event hooks are invoked only when non-null, so any of them can be left unassigned.
  /// </summary>
  public Action<GameData> onGameOver;
  public Action onExtraTime;
  public Action onGoldenGoal;
  public Action onTimesUp;
  public Action<SoccerTeam> onDesignAttack;
  public Action onDesignAttackDone;
  public Action<SoccerTeam> onGoal;
  public Action<SoccerTeam> onChangePossession;
  public Action<SoccerTeam> onDesignDefence;
  public Action onDesignDefenceDone;
  public Action<SoccerTeam,ActionSequence> onPlaySequence;
  
  public GameVariants variant {
  	get {
  		return SoccerPrm.instance.variant;
  	}
  }
  
  private Ball ball;
  ///soccer team
  private Deck blueDeck;
  private Deck redDeck;
  ///the two teams
  private SoccerTeam redTeam, blueTeam;

  ///the goals
  private Goal redGoal, blueGoal;

  ///local region for the teams
  private Region playingArea;

  ///true if the game is in play, false if a goal is scored
  private bool gameOn;

  private bool paused;
  
  public GameTimer timer;

  public bool extraTime;
  
  public bool inGoldenGoalMode;
  
  public bool wait = true;

  public GameData gameData;

  private static SoccerPrm Prm { get { return SoccerPrm.instance; } }

   /// <summary>
   /// The pitch is split into 6 × 3 = 18 regions with ids 0 to 17, and GetHexRegion reserves id 18
   /// for the bench.
   /// </summary>
   public static readonly int NumRegionsHorizontal = 6;
   public static readonly int NumRegionsVertical = 3;
	
   private float createTime;
	
   public SoccerPitch(float cx,
                float cz,
                Deck redDeck,
                Deck blueDeck,
                Ball ball,
                Goal blueGoal,
                Goal redGoal,
                GameData gameData) {
   
   		this.gameData = gameData;
   		this.redDeck = redDeck;
   		this.blueDeck = blueDeck;
   		paused = false;
   		SetGameOff();
   		wait = true;

   		// The area is centred on the origin: cx 100 and cz 60 give x from -50 to 50 and z from -30
   		// to 30, with top as the smaller z.
   		playingArea = new Region(-cx * 0.5f, -cz * 0.5f, cx * 0.5f, cz * 0.5f);

   		this.redGoal = redGoal;
   		this.blueGoal = blueGoal;
   		// The ball starts 20 units up at x 30, -30 or 0, depending on the configured start side.
   		switch(Prm.startPosition) {
   			case SoccerPrm.StartPosition.Blue:
						ball.transform.position = new Vector3(30f, 20f, 0f);		
   					break;
   			case SoccerPrm.StartPosition.Red:
						ball.transform.position = new Vector3(-30f, 20f, 0f);
   					break;
   			case SoccerPrm.StartPosition.Center:
						ball.transform.position = new Vector3(0f, 20f, 0f);		
   					break;
   		}
   		
   		this.ball = ball;
   
   		// Under Furniture control no red team is built, so redTeam stays null and blue is given
   		// null as its opponent.
   		if(Prm.redTeamControl != ControlType.Furniture) {
   			redTeam = new SoccerTeam(redGoal, this, SoccerTeam.TeamColor.Red,redDeck);
   		}
   		blueTeam = new SoccerTeam(blueGoal, this, SoccerTeam.TeamColor.Blue,blueDeck);
   
   		if(redTeam != null) {
   			redTeam.SetOpponents(blueTeam);
   		}
   		blueTeam.SetOpponents(redTeam);
   		
   		timer = new GameTimer(this,Prm.timeForGame);
   
			createTime = Time.unscaledTime;
   } 

  public void DoUpdate()
  {
  	if(wait) {
  		// unscaledTime keeps this delay running even when timeScale is 0. The frame that ends the
  		// wait still returns without updating play.
  		if(Time.unscaledTime - createTime > 2f) {
	  		if(AudioManager.instance != null) {
					AudioManager.instance.Play(AudioManager.AudioEvent.StopMusic);
					AudioManager.instance.Play(AudioManager.AudioEvent.CrowdAmbiance);
					AudioManager.instance.Play(AudioManager.AudioEvent.WhistleStart);
	  		}		
	  		wait = false;
  		}
  		return;
  	}
    if (paused) { return; }
    
    timer.DoUpdate();
    if(redTeam != null) {
    	redTeam.DoUpdate();
    }
    if(blueTeam != null) {
    	blueTeam.DoUpdate();
    }
    if (gameOn)
    {
      //check to see if either goal has been scored
      bool redScored = redGoal.Scored(ball);
      bool blueScored = blueGoal.Scored(ball);

      if (redScored || blueScored)
      {
        SetGameOff();
    		blueTeam.ClearActionSequence();
    		if(redTeam != null) {
    			redTeam.ClearActionSequence();
    		}
        ball.FreePossession();

        // A ball in the red goal counts for blue, and without a red team every goal is credited to
        // blue. The celebrating team later calls OnCelebrateOver, which restarts play.
        if (redScored || redTeam == null)
        {
          blueTeam.onCelebrateOver += OnCelebrateOver;
          blueTeam.Celebrate();
          if(onGoal != null) {
          	onGoal(blueTeam);
          }
        }
        else
        {
          redTeam.onCelebrateOver += OnCelebrateOver;
          redTeam.Celebrate();
          if(onGoal != null) {
          	onGoal(redTeam);
          }
        }
      }
      // Running out of time is only checked while gameOn. A draw before extra time gets either an
      // extended timer or an effectively endless golden-goal timer. Any other case, including a
      // draw after extra time, ends the match.
      if(timer.timesUp) {
      	if(blueGoal.NumGoalsScored() == redGoal.NumGoalsScored() && !extraTime) {
      		if(!Prm.goldenGoal) {
	      		timer = new GameTimer(this,Prm.timeExtGame);
						extraTime = true;
						if(onExtraTime != null) {
							onExtraTime();
						}
      		}else {
      			timer = new GameTimer(this,float.MaxValue);
      			inGoldenGoalMode = true;
      			if(onGoldenGoal != null) {
      				onGoldenGoal();
      			}
      		}
      	}else {
      		if(onTimesUp != null) {
      			onTimesUp();
      		}
      		gameData.gameOverTime = true;
	      	SetGameOver();
      	}
      }
    }
  }
  
  /// <summary>
  /// Goals in the red goal are blue's score, so SetGoals receives blue's team data, then blue's
  /// goals, then red's goals.
  /// </summary>
  private void SetGameOver() {
	  AudioManager.instance.Play(AudioManager.AudioEvent.WhistleEnd);
  	SetGameOff();
  	gameData.over = true;
  	gameData.SetGoals(blueDeck.teamData,redGoal.NumGoalsScored(),blueGoal.NumGoalsScored());
  	if(onGameOver != null) {
  		onGameOver(gameData);
  	}
  }
  
  /// <summary>
  /// The handler unsubscribes first so it runs once per celebration. The conceding team restarts
  /// from its keeper, falling back to blue's keeper when there is no red team. Play resumes unless
  /// the match is over, and during a tutorial the game stays off.
  /// </summary>
  private void OnCelebrateOver(SoccerTeam team) {
  	team.onCelebrateOver -= OnCelebrateOver;
    if (team == blueTeam) {
    	if(redTeam != null) {
    		ball.SetPossession(redTeam.Keeper());
    	}else {
    		ball.SetPossession(blueTeam.Keeper());
    	}
    }
    else {
    	if(blueTeam != null) {
    		ball.SetPossession(blueTeam.Keeper());
    	}else {
    		ball.SetPossession(redTeam.Keeper());
    	}
    }
    if(!isGameOver && !InTutorial()) {
    	SetGameOn();
    }else if(isGameOver) {
    	SetGameOver();
    }
  }
  
  /// <summary>
  /// This holds the timeScale to restore on unpause. The early return in SetPause stops a second
  /// pause from overwriting it with 0, which would leave the game frozen.
  /// </summary>
  private float savedTime = 1;

  public void SetPause(bool pause) {
  	if(paused == pause) {
  		return;
  	}
  	paused = pause;
  	if(paused) {
			savedTime = Time.timeScale;
			Time.timeScale = 0;
    }else {
    	Time.timeScale = savedTime;
    }
  }

  public bool Paused() { return paused; }

  ///true if the ball is in either goalkeeper's hands
  public bool GoalKeeperHasBall()
  {
    if (!Ball().InPossession()) { return false; }
    return Ball().PlayerPossession().Role() == PlayerRole.GoalKeeper;
  }
  
  public bool inDesignMode() {
  	return GameOn() && Paused();
  }

  ///accessor methods
  public Region	PlayingArea() {return playingArea;}
  public HexGrid Grid() { return Prm.hexGrid; }
  public Ball Ball() { return ball; }
  public bool GameOn() { return gameOn; }
  public bool InTutorial() {
    return Tutorializer.active;
  }

  public void SetGameOn()
  {
    gameOn = true;
  }

  public void SetGameOff()
  {
    gameOn = false;
  }
	
	///clears the active pass pointer in both teams  
  internal void ClearActivePass() {
    if(RedTeam() != null) {
    	RedTeam().SetActivePass(null);
    }
    if(BlueTeam() != null) {
    	BlueTeam().SetActivePass(null);
    }
  }

  public Goal RedGoal() { return redGoal; }
  public Goal BlueGoal() { return blueGoal; }
  
  public SoccerTeam RedTeam() { return redTeam; }
  public SoccerTeam BlueTeam() { return blueTeam; }
  
  ///returns the localization cell for the given position
  public HexCell GetRegionForPosition(Vector3 position){
  	return Prm.hexGrid.GetHexForPosition(position);
  }
  
  public SoccerTeam GetTeam(SoccerTeam.TeamColor color) {
  	if(redTeam != null && redTeam.Color() == color) {
  		return redTeam;
  	}else if(blueTeam != null && blueTeam.Color() == color){
  		return blueTeam;
  	}
  	return null;
  }
  
  public HexCell Bench() {
  	return Prm.hexGrid.bench;
  }
  
  public PlayerBase GetPlayerFromID(int id) {
  	// Ids below 1000 belong to the blue team, and all others go to the red team, giving null when
  	// it is absent.
  	if(id < 1000) {
  		return blueTeam.GetPlayerFromID(id);
  	}
  	if(redTeam == null) {
  		return null;
  	}
  	return redTeam.GetPlayerFromID(id);
  }
  
  /// <summary>
  /// This returns the winner, not the loser: reaching winScore in the red goal means blue has won.
  /// </summary>
  public SoccerTeam IsGameOverByScore() {
  	if(redGoal.NumGoalsScored() >= Prm.winScore) {
  		return blueTeam;
  	}else if(blueGoal.NumGoalsScored() >= Prm.winScore) {
  		return redTeam;
  	}
  	return null;
  }
  
  public bool isGameOver {
  	get {
  		if(IsGameOverByScore() != null) {
  			return true;
  		}
  		// The match is decided once time is up or golden goal is active and the scores differ.
  		// After extra time runs out it is over even on a draw.
  		if((timer.timesUp || inGoldenGoalMode) && redGoal.NumGoalsScored() != blueGoal.NumGoalsScored()) {
  			return true;
  		}
  		if(timer.timesUp && extraTime) {
  			return true;
  		}
  		return false;
  	}
  }
  
  public SoccerTeam GetHumanTeam() {
  	if(blueTeam.IsHuman()) {
  		return blueTeam;
  	}else if(redTeam != null && redTeam.IsHuman()) {
  		return redTeam;
  	}
  	return null;
  }
  
  public Dictionary<string,object> ToDict() {
  	Dictionary<string,object> dict = new Dictionary<string,object>();
  	dict["ball"] = ball.ToDict();
  	if(redTeam != null) {
  		dict[redTeam.Color().ToString()] = redTeam.ToDict();
  	}
  	if(blueTeam != null) {
  		dict[blueTeam.Color().ToString()] = blueTeam.ToDict();
  	}
  	return dict;
  }
  
  /// <summary>
  /// Keys missing from the dict are skipped, so a partial dict restores only what it holds. The
  /// keys match ToDict: the team colour names and "ball".
  /// </summary>
  public void LoadDict(Dictionary<string,object> dict) {
  	if(redTeam != null) {
  		if(dict.ContainsKey(redTeam.Color().ToString())) {
	  		redTeam.LoadDict((Dictionary<string,object>)dict[redTeam.Color().ToString()]);
  		}
  	}
  	if(blueTeam != null) {
  		if(dict.ContainsKey(blueTeam.Color().ToString())) {
	  		blueTeam.LoadDict((Dictionary<string,object>)dict[blueTeam.Color().ToString()]);
  		}
  	}
  	if(dict.ContainsKey("ball")) {
  		ball.LoadDict((Dictionary<string,object>)dict["ball"]);
  	}
  }

  public void PlayActionSequence(SoccerTeam team, ActionSequence sequence) {
  	team.PlayActionSequence(sequence);
    if(onPlaySequence != null) {
    	onPlaySequence(team,sequence);
    }
  }

  /// <summary>
  /// Releases the ball and teams and empties the shared AutoList registries for PlayerBase and
  /// BaseGameEntity.
  /// </summary>
  public void Clear(){
  	ball = null;
  	redTeam = null;
  	blueTeam = null;
  	AutoList<PlayerBase>.ClearAll();
  	AutoList<BaseGameEntity>.ClearAll();
  }
	
  public HexCell GetHexRegion(int regionId) {
  	// Id 18 is one past the 18 pitch regions and means the bench. Other regions sit two cells
  	// apart: regionId 4 gives column width - 1 - 2*1 = width - 3 and row height - 2*(1+1) = height
  	// - 4.
  	if(regionId == 18) {
  		return Prm.hexGrid.bench;
  	}
  	int i = Prm.hexGrid.width - 1 - 2 * (regionId / NumRegionsVertical);
  	int j = Prm.hexGrid.height - 2 * (1 + regionId % NumRegionsVertical);
  	return Prm.hexGrid.GetCell(i,j);
  }
  
  public void DesignAttack(SoccerTeam team) {
  	// Pausing sets timeScale to 0 but leaves gameOn true, which is the state inDesignMode reports.
  	// The team's previous sequence is dropped before onDesignAttack fires.
  	SetPause(true);
  	AudioManager.instance.Play(AudioManager.AudioEvent.StopMusic);
  	AudioManager.instance.Play(AudioManager.AudioEvent.TacticBreak);
  	
  	team.ClearActionSequence();
  	if(onDesignAttack != null) {
  		onDesignAttack(team);
  	}
  }

  public void DesignAttackDone(SoccerTeam team, ActionSequence sequence) {
  	SetPause(false);
  	PlayActionSequence(team,sequence);
  	AudioManager.instance.Play(AudioManager.AudioEvent.TacticResume);
  	AudioManager.instance.Play(AudioManager.AudioEvent.CrowdAmbiance);
  	if(onDesignAttackDone != null) {
  		onDesignAttackDone();
  	}
  }

  public void DesignDefence(SoccerTeam team) {
  	SetPause(true);
  	team.ClearActionSequence();
  	if(onDesignDefence != null) {
  		onDesignDefence(team);
  	}
  }

  public void DesignDefenceDone(SoccerTeam team, ActionSequence sequence) {
  	PlayActionSequence(team,sequence);
  	SetPause(false);
  	if(onDesignDefenceDone != null) {
  		onDesignDefenceDone();
  	}
  }

  /// <summary>
  /// Ends the match for the given team: it stops the timer, halts play, clears both sequences,
  /// frees the ball and records the loss in gameData. It then runs the usual game-over steps.
  /// </summary>
  internal void TechnicalLose(TeamData team) {
  	Debug.Log("Technical Lose");
  	timer.TechnicalStop();
  	SetGameOff();
    blueTeam.ClearActionSequence();
		if(redTeam != null) {
			redTeam.ClearActionSequence();
		}
    ball.FreePossession();

    gameData.SetTechnicalLose(team);
    SetGameOver();
  }
}
