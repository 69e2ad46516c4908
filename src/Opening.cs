/*
 * Declares an empty MonoBehaviour component with no fields or behaviour of its own.
 */
using EscapeSystem;
using UI;
using UnityEngine;

public class Opening : MonoBehaviour
{
}
