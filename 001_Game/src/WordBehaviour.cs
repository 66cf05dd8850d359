/*
 * Empty concrete subclass that the component factory adds for word targets.
 */
using UnityEngine;

public class WordBehaviour : WordAbstractBehaviour
{
}
