/// <summary>
/// 电流方向
/// </summary>
public enum EElectricDirection
{
    /// <summary>
    /// OBVERSE is 0, the default value.
    /// </summary>
    OBVERSE, //正向
    REVERSE  //反向
}
