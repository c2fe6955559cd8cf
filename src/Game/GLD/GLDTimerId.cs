/*
 * Timer ids numbered 0 to 2; None is the default.
 */
namespace Game.GLD
{
    public enum GLDTimerId
    {
        None,
        SpecialOfferStart,  //开始特价促销
        SpecialOfferEnd,    //结束特价促销
    }
}
