/*
 * Holds the settings for one scheduled event as serializable fields: a start time in seconds,
 * integer weights for skipping or for each event kind, and options for carrying over unused
 * weights and scaling the last event.
 */
using UnityEngine;

[System.Serializable]
public class GameEventUnit
{
    [UnityEngine.Tooltip("Время возникновения события, в секундах с начала игры.")]
    public int eventTime;
    [UnityEngine.Tooltip("Вес пропуска события")]
    public int NoEvent;
    [Tooltip("Вес ящиков")]
    public int Boxes;
    [Tooltip("Вес шеф повара")]
    public int Cook;
    [Tooltip("Вес короля")]
    public int King;
    [Tooltip("Вес мадам")]
    public int Madam;
    [Tooltip("Вес снежного заноса склада")]
    public int Snow;
    [Tooltip("Вес НЛО")]
    public int UFO;
    [Tooltip("Вес моржа")]
    public int Walrus;
    [Tooltip("Добавить веса неслучившихся событий из предыдущих попыток?")]
    public bool includeUnusedWeights;
    [Tooltip("На это домножится вес предыдущего сработавшего события. При 0 событие точно не повторится. При единице предыдущее сработавшее будет обрабатываться на общих основаниях.")]
    [UnityEngine.Range(0f, 1f)]
    public float scaleLastEvent;
}
