/*
 * Holds five piece sets, five matching ghost sets, and grab and drop clips, all exposed to the
 * Unity inspector, and maps a zero-based set index to a set.
 */
using UnityEngine;

public class ChessRepo : MonoBehaviour
{
    public GameObject[] set1;
    public GameObject[] set2;
    public GameObject[] set3;
    public GameObject[] set4;
    public GameObject[] set5;

    public GameObject[] ghostSet1;
    public GameObject[] ghostSet2;
    public GameObject[] ghostSet3;
    public GameObject[] ghostSet4;
    public GameObject[] ghostSet5;

    public AudioClip[] setAudioClipsGrab;
    public AudioClip[] setAudioClipsDrop;

    /// <summary>
    /// Indices 0 to 3 pick set1 to set4; any other value, even a negative one, yields set5.
    /// </summary>
    public virtual GameObject[] GetChessSet(int setIndex) => setIndex switch
    {
        0 => set1,
        1 => set2,
        2 => set3,
        3 => set4,
        _ => set5,
    };

    /// <summary>
    /// Uses the same mapping as GetChessSet, so index 2 gives ghostSet3 alongside set3.
    /// </summary>
    public virtual GameObject[] GetGhostSet(int setIndex) => setIndex switch
    {
        0 => ghostSet1,
        1 => ghostSet2,
        2 => ghostSet3,
        3 => ghostSet4,
        _ => ghostSet5,
    };
}
