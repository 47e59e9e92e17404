/// <summary>
/// Trigger names for the buy-spin panel's animator; each must match a trigger parameter in that
/// controller exactly.
/// </summary>
public class BuySpinAnimationParameters
{
    public static readonly string BUY_SPIN_IN_TRIGGER                       = "BuySpinIn";
    public static readonly string BUY_SPIN_OUT_TRIGGER                      = "BuySpinOut";
    public static readonly string BUY_SPIN_OFF_TRIGGER                      = "BuySpinOff";
}
