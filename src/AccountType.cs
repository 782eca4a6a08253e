/*
 * Numeric account-kind codes kept as public static int fields rather than an enum, so callers
 * compare plain integers. The values are not consecutive.
 */
using UnityEngine;

public class AccountType
{
    public static int None = 0;
    public static int Velnevia = 1;
    public static int ND = 2;
    public static int VelneviaFacebook = 3;
    public static int QuickGame = 4;
    public static int Pc = 9;
    public static int Facebook = 100;
    public static int VK = 101;
    public static int OK = 102;
    public static int Ucube = 103;
    public static int Robot = 999;
    public static int GalroTra = 1000;
    public static int Adjust = 10001;
}
