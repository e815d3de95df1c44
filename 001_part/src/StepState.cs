/*
 * Runs one recipe step's scene as a state machine: Playing advances the shared clock and decides
 * win or loss, Success waits for the celebration timeline, and ReadyForLevelChange idles. Each
 * Update requests a target from the current state, then runs one-time entry actions when the
 * machine reports a change. The last entry action loads the end-door scene on a loss, or the
 * step's success scene otherwise.
 */
using System; //needed for ArgumentOutOfRange Exception
using UnityEngine;


public class StepState : MonoBehaviour
{
    // Public Members

    public static StepState instance { get; private set; }
    public bool success;
    public bool isLastScene;
    public GameObject dringSpawner;

    // Private Members

    private enum State
    {
        Playing,
        Success,
        ReadyForLevelChange,
    }

    private FSM<State> fsm;

    private void OnEnable()
    {
        // A second instance only logs a warning and still takes over the static reference.
        if (instance)
        {
            Debug.LogWarning("Only one instance of StepState should exist");
        }
        instance = this;
        GameState.instance.currentStep = GameState.instance.recipe.FindStepWithSceneName(
            gameObject.scene.name
        );
    }

    private void OnDisable()
    {
        // Clears only if it still points here, so a newer instance that was already enabled isn't
        // wiped out.
        if (instance == this)
        {
            instance = null;
        }
    }

    // Update is called once per frame
    private void Update()
    {
        bool finishedByTimeEnd;

        GoodJobHands goodJobHands = GetComponent<GoodJobHands>();

        State transitionState; // Only valid when updated

        switch (fsm.currentState)
        {
            case State.Playing:
                // Time only passes while a session is started.
                if (GameState.instance.isSessionStarted)
                {
                    GameState.instance.currentTimePassed += Time.deltaTime;
                }
                finishedByTimeEnd = GameState.instance.timeProgress >= 1;
                // Example: if time runs out in the same frame success turns true, a non-last scene
                // counts it as lost and goes straight to the end door, while the last scene counts
                // it as won and enters Success.
                if (isLastScene)
                {
                    GameState.instance.isGameLost = finishedByTimeEnd && !success;
                }
                else
                {
                    GameState.instance.isGameLost = finishedByTimeEnd;
                }
                if (success == true)
                {
                    if (GameState.instance.isGameLost)
                    {
                        fsm.SetTarget(State.ReadyForLevelChange);
                    }
                    else
                    {
                        fsm.SetTarget(State.Success);
                    }
                }
                else if (GameState.instance.isGameLost == true)
                {
                    // On a loss, the spawner is switched on and the scene waits for 16 objects or
                    // a click before leaving.
                    if (dringSpawner.activeSelf == false)
                    {
                        dringSpawner.SetActive(true);
                    }
                    DringSpawner dSpawn = dringSpawner.GetComponent<DringSpawner>();
                    if (dSpawn.objects.Count >= 16 || dSpawn.clicked)
                        fsm.SetTarget(State.ReadyForLevelChange);
                }
                break;

            case State.Success:
                if (goodJobHands.director.time >= goodJobHands.director.duration)
                {
                    fsm.SetTarget(State.ReadyForLevelChange);
                }
                break;
            // The default's position doesn't matter in C#; ReadyForLevelChange still matches its
            // own case, so only values outside the enum throw.
            default:
                throw new ArgumentOutOfRangeException();

            case State.ReadyForLevelChange:
                break;
        }

        // The second out value is switched on as the state just entered, so these actions run once
        // per change.
        if (fsm.UpdateAndChange(out _, out transitionState))
        {
            switch (transitionState)
            {
                case State.Playing:
                    break;
                case State.Success:
                    goodJobHands.instance.SetActive(true);
                    goodJobHands.director.Play();
                    GameObject[] dwagons = GameObject.FindGameObjectsWithTag("dwagon");
                    foreach (GameObject dwagon in dwagons) {
                        DwagonScript ds =  dwagon.GetComponent<DwagonScript>();
                        ds.FAYA();
                    }
                    break;
                case State.ReadyForLevelChange:
                    if (GameState.instance.isGameLost)
                    {
                        GameSceneUtils.LoadScene(GameSceneManager.instance, GameScene.EndDoor);
                    }
                    else
                    {
                        RecipeStep currentStep = GameState.instance.GetCurrentStep();
                        GameSceneUtils.LoadScene(GameSceneManager.instance, currentStep.successScene);
                    }
                    break;

            }

        }
    }

}
