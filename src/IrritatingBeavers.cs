/*
 * Runs a timed event in which logs appear one after another. It ends when Event2Length cycles have
 * passed or when every log is inactive. ManagedUpdate repeats every 0.25 s, measures elapsed game
 * cycles and activates the next log either when SpawnLog is set or after LogLifeSpan cycles
 * without a spawn. On finishing it sets Success if every log was cleared, hides the logs, frees
 * all stuck units and sets Event2Finished.
 */
using UnityEngine;

public class IrritatingBeavers : MonoBehaviour {
    public Transform[] Logs;

    internal bool Success;
    internal bool[] Disabled;
    internal int EventStartTime;
    internal int TimeSinceEventStart;
    internal int LastLogSpawnTime;
    internal int TimeSinceLastLogSpawn;
    internal int LogIndex;
    internal bool SpawnLog;
    internal bool EventLoadedFromSave;

    private void Start() {
        // When the event is loaded from a save, Disabled and the timing fields keep the values
        // they had before Start.
        if (!EventLoadedFromSave) {
            Disabled = new bool[Logs.Length];

            EventStartTime = GameLoop.Instance.GameCycles;

            Logs[0].gameObject.SetActive(true);
            LastLogSpawnTime = GameLoop.Instance.GameCycles;
        }

        for (int i = 0; i < Logs.Length; i++) {
            Logs[i].GetComponent<LogBehaviour>().LogIndex = i;
        }

        InvokeRepeating("ManagedUpdate", 0.25f, 0.25f);
    }

    private void OnDestroy() {
        CancelInvoke("ManagedUpdate");
    }

    public bool AllLogsAreCleared() {
        for (int i = Logs.Length - 1; i >= 0; i--) {
            if (Logs[i].gameObject.activeSelf) {
                return false;
            }
        }

        return true;
    }

    private void ManagedUpdate() {
        TimeSinceEventStart = GameLoop.Instance.GameCycles - EventStartTime;
        TimeSinceLastLogSpawn = GameLoop.Instance.GameCycles - LastLogSpawnTime;

        bool logSpawned = false;
        // LogIndex advances even when that slot is disabled, and SpawnLog then stays set, so the
        // next tick tries the following slot.
        if (SpawnLog && LogIndex + 1 < Logs.Length) {
            if (!Disabled[++LogIndex]) {
                Logs[LogIndex].gameObject.SetActive(true);
                LastLogSpawnTime = GameLoop.Instance.GameCycles;
                SpawnLog = false;
                logSpawned = true;
            }
        }

        // Example: with LogLifeSpan 10 and the last spawn at cycle 100, the next log appears at
        // cycle 110. This path does not check Disabled.
        if (!logSpawned && TimeSinceLastLogSpawn >= GameLoop.Instance.Balance.LogLifeSpan) {
            LogIndex++;

            if (LogIndex < Logs.Length) {
                Logs[LogIndex].gameObject.SetActive(true);
                LastLogSpawnTime = GameLoop.Instance.GameCycles;
            }
        }

        // Success needs every log to be inactive; running out of Event2Length cycles ends the
        // event without it.
        if (TimeSinceEventStart >= GameLoop.Instance.Balance.Event2Length || AllLogsAreCleared()) {
            CancelInvoke("ManagedUpdate");

            if (AllLogsAreCleared()) {
                Success = true;
            }

            for (int i = Logs.Length - 1; i >= 0; i--) {
                Logs[i].gameObject.SetActive(false);
            }

            for (int i = GameLoop.Instance.Units.Count - 1; i >= 0; i--) {
                GameLoop.Instance.Units[i].Stuck = false;
                GameLoop.Instance.Units[i].StuckTimeSpent = 0;
            }

            GameLoop.Instance.Event2Finished = true;
            enabled = false;
        }
    }
}
