/*
 * Static flags and a counter shared across scripts. Control reads IsTimeresumeDown as a recall
 * input and clears IsRuturn after a restart.
 */
using UnityEngine;

public class Gloab
{
		public static bool IsTrue;
		public static bool IsShowGameOver;
		public static bool IsLeftPage;
		public static bool IsRightPage;
		public static bool IsResumeTime;
		public static bool IsRuturn;
		public static bool IsTimeresumeDown;
		public static bool IsTimeresumeUp;
		public static bool IsShowChoose;
		public static bool IsInBasket;
		public static bool IsStartChoose;
		public static int DeadTime;
		public static bool IsClose = false;
}
