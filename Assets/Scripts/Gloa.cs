/*
 * Nine global static achievement flags shared across the program; all start false, the first set
 * explicitly and the rest by default.
 */
using UnityEngine;

public class Gloa {

    public static bool ACH_FIND_CAN_ONE = false;
    public static bool ACH_FIND_CAN_TWO;
    public static bool ACH_FIND_CAN_THREE;
    public static bool ACH_FIND_CAN_FOUR;
    public static bool ACH_FIND_CAN_FIVE;
    public static bool ACH_FIND_CAN_SIX;
    public static bool ACH_FIND_CAN_SEVEN;
    public static bool ACH_FIND_CAN_EIGHT;
    public static bool ACH_FIND_CAN_NINE;
}
