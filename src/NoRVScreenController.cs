/*
 * Menu screen using only the shared pop-in and pop-out behaviour.
 */
using UnityEngine;

public class NoRVScreenController : MenuController
{
}
