/*
 * Maps Animator state names to the integer hashes that Animator.StringToHash produces, and keeps a
 * reverse map from each hash back to its name. Every public property calls init before returning
 * its field. So whichever property or GetStateFromHash is used first fills all nineteen fields and
 * the dictionary in one pass, and later calls skip that work. Callers compare a current state hash
 * against these properties, and GetStateFromHash turns a hash back into a readable state name.
 */
using System.Collections.Generic;
using UnityEngine;

public class BigSpinAnimationStateHashes
{

    /// <summary>
    /// BigSpinAnimationStateHashes
    /// Used to switch on the hashes for the animation states.
    /// </summary>

    public static int STATE_OFF
    {
        // The init call must come before the read, because the backing field holds 0 until init
        // has run. Reading it any earlier would give 0 instead of the hash of "Off".
        get { init(); return _off; }
        }

    public static int STATE_ANIMATE_ON_SCREEN
    {
        get { init(); return _animateOnScreen; }
        }

    public static int STATE_WHEEL_SPINNING
    {
        get { init(); return _wheelSpinning; }
        }

    public static int STATE_WHEEL_SPIN_COMPLETE
    {
        get { init(); return _wheelSpinComplete; }
        }

    public static int STATE_AWARD_DISPLAY_ANIMATION
    {
        get { init(); return _awardDisplayAnimation; }
        }

    public static int STATE_AWARD_DISPLAY_CALENDAR_IN
    {
        get { init(); return _awardDisplayCalendarIn; }
        }

    public static int STATE_COUNT_THE_DAY
    {
        get { init(); return _countTheDay; }
        }

    public static int STATE_AWARD_WEEKLY_RETURN
    {
        get { init(); return _awardWeeklyReturn; }
        }

    public static int STATE_FACEBOOK_FRIEND_FLY_IN
    {
        get { init(); return _facebookFriendFlyIn; }
        }

    public static int STATE_AWARD_SOCIAL_MEDIA
    {
        get { init(); return _awardSocialMedia; }
        }
    
    public static int STATE_FRIEND_BONUS_ANIMATION
    {
        get { init(); return _friendBonusAnimation; }
    }

    public static int STATE_MOVE_CALENDAR_OUT
    {
        get { init(); return _moveCalendarOut; }
    }

    public static int STATE_COLLECTION_IN
    {
        get { init(); return _collectionInState; }
        }

    public static int STATE_BIG_SPIN_COLLECTION_BONUS_OUT
    {
        get { init(); return _bigSpinCollectionBonusOut; }
    }

    public static int STATE_BIG_SPIN_COLLECTION_BONUS_OUT_WHEEL_OUT
    {
        get { init(); return _bigSpinCollectionBonusOutWheelOut; }
    }

    public static int STATE_BIG_SPIN_COLLECTION_WHEEL_OUT
    {
        get { init(); return _bigSpinCollectionWheelOut; }
    }

    public static int STATE_COLLECTION_OUT
    {
        get { init(); return _collectionOutState; }
        }

    public static int STATE_ANIMATE_OFF_SCREEN
    {
        get { init(); return _animateOffScreen; }
        }

    public static int STATE_BUY_SPIN_CANCELLED
    {
        get { init(); return _buySpinCancelled; }
        }

    /// <summary>
    /// These fields are written only through the out parameter of initState during init, and
    /// nowhere else.
    /// </summary>
    private static int _off;
    private static int _animateOnScreen;
    private static int _wheelSpinning;
    private static int _wheelSpinComplete;
    private static int _awardDisplayAnimation;
    private static int _awardDisplayCalendarIn;
    private static int _countTheDay;
    private static int _awardWeeklyReturn;
    private static int _facebookFriendFlyIn;
    private static int _awardSocialMedia;
    private static int _friendBonusAnimation;
    private static int _moveCalendarOut;
    private static int _collectionInState;
    private static int _bigSpinCollectionBonusOut;
    private static int _bigSpinCollectionBonusOutWheelOut;
    private static int _bigSpinCollectionWheelOut;
    private static int _collectionOutState;
    private static int _animateOffScreen;
    private static int _buySpinCancelled;

    /// <summary>
    /// Null here acts as the "not yet initialised" flag that init checks. Once built, it maps each
    /// registered hash back to the exact name string passed to initState.
    /// </summary>
    private static Dictionary<int, string> _dReverseHash = null;

    public static string GetStateFromHash( int hash )
    {
        init();
        // A hash of any name not registered in init logs an error and returns null, so callers
        // must handle a null result.
        if( _dReverseHash.ContainsKey( hash ) )
        {
            return _dReverseHash[hash];
        }

        Debug.LogErrorFormat( "BigSpinAnimationStateHashes.GetStateFromHash()\nERROR: Unknown Hash: {0}", hash );
        return null;
    }

    private static void initState( out int hash, string stateName )
    {
        // The hash is a pure function of the name string, so it matches the hash the Animator uses
        // for a state of that exact name, case included.
        hash = Animator.StringToHash( stateName );
        // Dictionary.Add throws ArgumentException if the hash is already present, so two identical
        // names in init would throw partway through. The dictionary is already non-null at that
        // point, so init would not run again and the remaining fields would stay 0.
        _dReverseHash.Add( hash, stateName );
    }

    private static void init()
    {
        if (_dReverseHash == null)
        {
            // The dictionary is assigned before the initState calls because each of those calls
            // adds to it.
            _dReverseHash = new Dictionary<int, string>();
            initState( out _off, "Off" );
            initState( out _animateOnScreen, "AnimateOnScreen" );
            initState( out _wheelSpinning, "WheelSpinning" );
            initState( out _wheelSpinComplete, "WheelSpinComplete" );
            initState( out _awardDisplayAnimation, "AwardDisplayAnimation" );
            initState( out _awardDisplayCalendarIn, "AwardDisplayCalendarIn" );
            initState( out _countTheDay, "CountTheDay" );
            initState( out _awardWeeklyReturn, "AwardWeeklyReturn" );
            initState( out _facebookFriendFlyIn, "FacebookFriendFlyIn" );
            initState( out _awardSocialMedia, "AwardSocialMedia" );
            initState( out _friendBonusAnimation, "FriendBonusAnimation" );
            initState( out _moveCalendarOut, "MoveCalendarOut" );
            initState( out _collectionInState, "CollectionInState" );
            initState( out _bigSpinCollectionBonusOut, "BigSpinCollectionBonusOut" );
            initState( out _bigSpinCollectionBonusOutWheelOut, "BigSpinCollectionBonusOutWheelOut" );
            initState( out _bigSpinCollectionWheelOut, "BigSpinCollectionWheelOut" );
            initState( out _collectionOutState, "CollectionOutState" );
            initState( out _animateOffScreen, "AnimateOffScreen" );
            initState( out _buySpinCancelled, "BuySpinCancelled" );
        }
    }
}
