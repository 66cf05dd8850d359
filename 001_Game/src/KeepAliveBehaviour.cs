/*
 * Empty concrete subclass of KeepAliveAbstractBehaviour; Unity adds a QCARBehaviour alongside it
 * if one is missing.
 */
using UnityEngine;

[RequireComponent(typeof(QCARBehaviour))]
public class KeepAliveBehaviour : KeepAliveAbstractBehaviour
{
}
