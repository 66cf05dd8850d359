/*
 * An empty MonoBehaviour base class; Singleton constrains its type parameter to it.
 */
using UnityEngine;

namespace PelviVio.Shared
{
    public abstract class RetroBehaviour : MonoBehaviour
    {
    }
}
