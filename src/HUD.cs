/*
 * Match HUD that waits for the pitch to exist, then subscribes to its goal, golden goal, time up
 * and game over events and to the red team's play sequences. Update redraws the clock every frame,
 * and the score and team badges are refreshed from PitchBuilder. The HUD hides itself when the
 * game ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HUD : MonoBehaviour
{
    public enum State
    {
        None,
        ActionsPanel,
        ConrolPanel,
        SwitchPanel,
        EndPanel,
        Settings
    }

    public ControlPanel controlPanel;
    public SwitchPanel switchPanel;
    public AttackPanel actionsPanel;
    public PlayerSelector playerSelector;

    public State state;

    public Text scoreLeftText;
    public Text scoreRightText;
    public Text timeText;
    public Image infinity;
    public Text sequenceText;
    public Animator goalPanelAnimator;

    public HUDTeam playerHUDTeam;
    public HUDTeam opponentHUDTeam;

    private PitchBuilder pitchBuilder {  get { return PitchBuilder.instance; } }

    private static readonly int GOAL = Animator.StringToHash("Goal");
    private static readonly int GOLDEN_GOAL = Animator.StringToHash("GoldenGoal");
    private static readonly int TIMES_UP = Animator.StringToHash("TimesUp");

    public Animator OnScreenMessagesAnimator;

    IEnumerator Start()
    {
        // Start runs as a coroutine, so no handlers are attached until PitchBuilder has a pitch.
        yield return new WaitUntil(() => pitchBuilder.pitch != null);

        pitchBuilder.pitch.onGoal += OnGoal;
        pitchBuilder.pitch.onGoldenGoal += OnGoldenGoal;
        pitchBuilder.pitch.onTimesUp += OnTimesUp;
        pitchBuilder.pitch.onGameOver += OnGameOver;

        UpdateGoalText();

        pitchBuilder.pitch.RedTeam().onPlaySequence += OnPlaySequenceTeam;

        UpdateTeams();
    }

    void Update()
    {
        if (pitchBuilder.pitch == null) return;

        if(pitchBuilder.pitch.inGoldenGoalMode)
        {
            timeText.text = string.Empty;
            if (infinity != null)
                infinity.gameObject.SetActive(true);
        }
        else
        {
            // The clock shows minutes and seconds padded to two digits, e.g. 65 seconds shows
            // "1:05", with " ext" added in extra time.
            timeText.text = pitchBuilder.pitch.timer.span.Minutes + ":" + pitchBuilder.pitch.timer.span.Seconds.ToString("00");
            if (infinity != null)
                infinity.gameObject.SetActive(false);
            if (pitchBuilder.pitch.extraTime) timeText.text += " ext";
        }
    }

    void UpdateGoalText()
    {
        // The left score is the red goal's count and the right score is the blue goal's.
        scoreLeftText.text = pitchBuilder.pitch.RedGoal().NumGoalsScored().ToString();
        scoreRightText.text = pitchBuilder.pitch.BlueGoal().NumGoalsScored().ToString();
    }

    void OnGoal(SoccerTeam team)
    {
        goalPanelAnimator.SetTrigger(GOAL);
        UpdateGoalText();
    }

    void OnGoldenGoal()
    {
        OnScreenMessagesAnimator.SetTrigger(GOLDEN_GOAL);
    }

    void OnTimesUp()
    {
        OnScreenMessagesAnimator.SetTrigger(TIMES_UP);
    }

    void ShowControlPanel()
    {
        // These checks skip the panel calls when the requested panel is already shown.
        if (state == State.ConrolPanel) return;

        switchPanel.Show(false);
        controlPanel.Show(true);

        state = State.ConrolPanel;
    }

    void ShowSwitchPanel()
    {
        if (state == State.SwitchPanel) return;

        switchPanel.Show(true);
        controlPanel.Show(false);

        state = State.SwitchPanel;
    }

    void OnGameOver(GameData gameData)
    {
        Hide();
        // Only the game over handler is removed; the goal and timer handlers stay attached.
        pitchBuilder.pitch.onGameOver -= OnGameOver;
    }

    void Hide()
    {
        gameObject.SetActive(false);
    }

    void OnPlaySequence(SoccerTeam team, ActionSequence sequence)
    {
        if (sequence == null) return;
        if (sequenceText == null) return;
        sequenceText.text = sequence.name;
    }

    void OnPlaySequenceTeam(ActionSequence sequence)
    {
        if (sequence == null) return;
        if (sequenceText == null) return;
        sequenceText.text = sequence.name;
    }

    public void UpdateTeams()
    {
        // The blue deck is shown as the player's side and the red deck as the opponent's; a deck
        // with no team leaves its badge as it was.
        if (PitchBuilder.instance.blueDeck.teamData != null)
            playerHUDTeam.SetTeam(PitchBuilder.instance.blueDeck.teamData);
        if (PitchBuilder.instance.redDeck.teamData != null)
            opponentHUDTeam.SetTeam(PitchBuilder.instance.redDeck.teamData);
    }
}
