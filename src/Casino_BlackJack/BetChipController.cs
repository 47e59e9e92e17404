/*
 * Animates casino chips between the player, the dealer and stacked spots on the table, using a
 * fixed pool of preloaded chip objects per denomination. Start builds one pool for each of the ten
 * ascending denominations in UsedBetValues. For each denomination, betCount holds the index of the
 * topmost chip on the table, or -1 when there is none. The PlaceBet overloads store a denomination
 * in the shared tempIndex, then the protected PlaceBet adds its value to BetStackAmount and tweens
 * the next pooled chip into place, merging smaller chips into a larger one when a pool runs out.
 * ReturnBetToDealer and ResetBet send chips back, and a delayed RefreshBetTargetPositions then
 * resets their depth.
 */
using Casino_TableGames;
using Holoville.HOTween;
using UnityEngine;

namespace Casino_BlackJack
{
    public class BetChipController : MonoBehaviour
    {
        public BetChipValue[] BetTargetPosTransforms;
        public Transform ChipPoolTransform;
        public Vector2 playerPosVector;
        public Vector2 dealerPosVector;
        /// <summary>
        /// Offset between chips in one stack; stackXDisplacementVector moves on to the next stack
        /// once stackTallAmount chips are piled.
        /// </summary>
        public Vector2 stackYDisplacementVector;
        public Vector2 stackXDisplacementVector;
        public int stackTallAmount = 5;
        public float chipMovementTime = 0.33333334f;
        [System.NonSerialized]
        public System.Action AnimationCallback;
        public AudioClip sfxChipBet;
        [System.NonSerialized]
        public bool isBetTotalHudDisplayed = true;
        public TotalBetChip TotalBetChipInfo;

        protected Vector2[] BetTargetPos;
        protected int[] BetValuesByIndex;
        protected Transform[][] BetPreloadedChips;
        /// <summary>
        /// Indexed in parallel with BetTargetPos, BetValuesByIndex, BetPreloadedChips and betCount,
        /// in ascending chip value.
        /// </summary>
        protected Casino_TableGames.ChipValues[] UsedBetValues;

        /// <summary>
        /// Per denomination, the index of the top chip on the table: betCount + 1 chips are shown,
        /// and -1 means none.
        /// </summary>
        private int[] betCount;
        /// <summary>
        /// Denomination index handed from the public PlaceBet overloads and
        /// ReturnBetToPlayerPotFromHand to the protected PlaceBet, so it must be set before that
        /// call.
        /// </summary>
        private int tempIndex;
        private int betStackAmount;

        protected int BetStackAmount
        {
            get
            {
                return this.betStackAmount;
            }
            set
            {
                // Clamped to zero or above, and every assignment refreshes the total-bet HUD.
                this.betStackAmount = Mathf.Clamp(value, 0, 2147483647);
                this.UpdateBet(this.betStackAmount);
            }
        }

        [System.Serializable]
        public class TotalBetChip
        {
            public Transform totalBetGameObject;
            public ScalableLabel totalBetLabel;
        }

        [System.Serializable]
        public class BetChipValue
        {
            public Casino_TableGames.ChipValues Value;
            public Transform BetChip;
            public int BetChipsPoolAmount;
            public Transform BetTargetPosTransform;
            public int sortingOrderShift;

            public BetChipValue FindBy(Casino_TableGames.ChipValues chipValue)
            {
                // Returns this entry only when its Value matches, so callers can test each element
                // of the array in turn.
                if (chipValue == this.Value)
                    return this;
                return null;
            }
        }

        // Use this for initialization
        private void Start()
        {
            this.UsedBetValues = new ChipValues[] { 
                ChipValues.Chip5, ChipValues.Chip25, ChipValues.Chip100, ChipValues.Chip500, 
                ChipValues.Chip1000, ChipValues.Chip5000, ChipValues.Chip10k, ChipValues.Chip100k,
                ChipValues.Chip500k, ChipValues.Chip1m  
            };

            int index = this.UsedBetValues.Length;

            this.BetTargetPos = new Vector2[index];
            this.BetValuesByIndex = new int[index];
            this.BetPreloadedChips = new Transform[index][];
            this.betCount = new int[index];
            this.tempIndex = 0;

            int offset = 0;
            for (int i = 0; i < index; i++)
            {
                // Every denomination in UsedBetValues needs a matching entry here, or its pool
                // stays null. PlaceBet and CombineExtraBetChips index BetTargetPosTransforms with
                // this same index, so the inspector array is expected in the same order.
                foreach (BetChipValue bcv in this.BetTargetPosTransforms)
                {
                    if (bcv.FindBy(this.UsedBetValues[i]) != null)
                    {
                        this.BetTargetPos[i] = bcv.BetTargetPosTransform.position;
                        this.BetValuesByIndex[i] = BetChipsData.ReturnChipValue(bcv.Value);
                        this.BetPreloadedChips[i] = new Transform[bcv.BetChipsPoolAmount];
                        this.betCount[i] = -1; //start from -1;
                        offset = 0;
                        for (int j = 0; j < this.BetPreloadedChips[i].Length; j++)
                        {
                            this.BetPreloadedChips[i][j] = Instantiate(bcv.BetChip, playerPosVector, Quaternion.identity) as Transform;
                            // Depth cycles from 1 to stackTallAmount and starts again, e.g. with 5
                            // the chips get 1, 2, 3, 4, 5, 1 and so on. A z of -0.1 times that
                            // value puts higher chips of a stack in front.
                            if (offset < this.stackTallAmount)
                                offset++;
                            else
                                offset = 1;
                            // Instantiated at playerPosVector, but then parked at the pool
                            // transform's origin until used.
                            this.BetPreloadedChips[i][j].parent = this.ChipPoolTransform;
                            this.BetPreloadedChips[i][j].localPosition = Vector3.zero;
                            this.BetPreloadedChips[i][j].SetPosZ(-0.1f * offset);
                        }
                        break;
                    }
                }
            }
            // Marks every pool empty and hides the HUD.
            this.ResetBet();

        }

        public void RefreshBetTargetPositions()
        {
            // Returns early when Start has not built the arrays yet.
            if (this.UsedBetValues == null)
                return;

            int offset = 0;
            for (int i = 0; i < this.UsedBetValues.Length; i++)
            {
                foreach (BetChipValue bcv in this.BetTargetPosTransforms)
                {
                    if (bcv.FindBy(this.UsedBetValues[i]) != null)
                    {
                        // Re-reads the target spots, which may have moved, and resets only each
                        // chip's z, not its x or y.
                        this.BetTargetPos[i] = bcv.BetTargetPosTransform.position;
                        offset = 0;
                        for (int j = 0; j < this.BetPreloadedChips[i].Length; j++)
                        {
                            if (offset < this.stackTallAmount)
                                offset++;
                            else
                                offset = 1;
                            this.BetPreloadedChips[i][j].SetPosZ(-0.1f * offset);
                        }
                    }
                }
            }
        }

        public void UpdateBet(int amount)
        {
            // A value of -1 or a hidden HUD hides the total; otherwise, e.g., 12500 shows as
            // 12,500.
            if (!isBetTotalHudDisplayed || amount == -1)
            {
                this.TotalBetChipInfo.totalBetGameObject.gameObject.SetActive(false);
                return;
            }
            this.TotalBetChipInfo.totalBetGameObject.gameObject.SetActive(true);
            this.TotalBetChipInfo.totalBetLabel.Text = amount.ToString("#,##0");
        }

        public void ForceUpdateBetHud(bool show)
        {
            this.TotalBetChipInfo.totalBetGameObject.gameObject.SetActive(show);
            if (show)
                this.TotalBetChipInfo.totalBetLabel.Text = this.TotalBetChipInfo.totalBetLabel.Text;
        }

        public void PlaceBet(Casino_TableGames.ChipValues betChipValue, Vector2 moveFromPos)
        {
            this.tempIndex = new System.Collections.ArrayList(this.UsedBetValues).IndexOf(betChipValue);
            this.PlaceBet(moveFromPos);
        }

        public void PlaceBet(int betValue, Vector2 moveFromPos)
        {
            // Picks the largest chip not above betValue, e.g. 60 gives the 25 chip; below the
            // smallest chip, tempIndex keeps its previous value.
            for (int i = this.BetValuesByIndex.Length - 1; i >= 0; i--)
            {
                if (this.BetValuesByIndex[i] <= betValue)
                {
                    this.tempIndex = i;
                    break;
                }
            }

            this.PlaceBet(moveFromPos);
        }

        protected void PlaceBet(Vector2 moveFromPos)
        {
            // The total rises even when the chip cannot be shown and a merge is tried instead.
            this.BetStackAmount += this.BetValuesByIndex[this.tempIndex];
            this.betCount[this.tempIndex]++;
            // With a pool of 10, the tenth chip (betCount 9) still shows; the eleventh would reach
            // 10, so the count is taken back and smaller chips are merged instead.
            if (this.betCount[this.tempIndex] < this.BetTargetPosTransforms[this.tempIndex].BetChipsPoolAmount)
            {
                this.ShowBetToPos(this.tempIndex, moveFromPos);
            }
            else
            {
                this.betCount[this.tempIndex]--;
                this.CombineExtraBetChips();
            }
        }

        public void ResetBet()
        {
            for (int i = 0; i < this.betCount.Length; i++)
            {
                if (this.betCount[i] != -1)
                {
                    this.ResetBetToInitPos(i, this.betCount[i] + 1, null);
                }
                this.betCount[i] = -1;
            }
            // Goes through the setter, so the HUD text is refreshed before the HUD is hidden.
            this.BetStackAmount = 0;
            this.TotalBetChipInfo.totalBetGameObject.gameObject.SetActive(false);
            this.AnimationCallback = null;
        }

        public void ReturnBetToDealer(int amount, bool returnAll = false)
        {
            // returnAll sends the whole stack; the total is lowered first and clamped at zero.
            amount = returnAll ? this.BetStackAmount : amount;
            this.BetStackAmount -= amount;
            int division = 0;
            int chipsToBeCleared = 0;
            // Removes chips greedily from the largest denomination down. For example, 130 with one
            // 100, two 25 and four 5 chips removes the 100, the second 25 and the fourth 5,
            // leaving counts of -1, 0 and 2.
            for (int i = this.BetValuesByIndex.Length - 1; i >= 0; i--)
            {
                division = amount / this.BetValuesByIndex[i];
                if (division > 0)
                {
                    chipsToBeCleared = Mathf.Clamp(this.betCount[i] - division, -1, 2147483647);
                    // When fewer chips lie on the table than needed, only the value of those
                    // present is taken off, so the rest carries down to smaller chips.
                    amount -= this.BetValuesByIndex[i] * (chipsToBeCleared == -1 ? this.betCount[i] + 1 : division);
                    // Skips denominations with no chip on the table; after the clamp,
                    // chipsToBeCleared is never below -1.
                    if (this.betCount[i] >= 0 && chipsToBeCleared >= -1)
                    {
                        this.ResetExtraBetsToInitPos(i, this.betCount[i], chipsToBeCleared, true);
                        this.betCount[i] = chipsToBeCleared;

                    }
                }
            }

            this.TotalBetChipInfo.totalBetGameObject.gameObject.SetActive(false);
        }

        public void ReturnBetToPlayerPotFromHand(int amount, bool isDealerHand = false)
        {
            int division = 0;
            for (int i = this.UsedBetValues.Length - 1; i >= 0; i--)
            {
                // Splits the amount greedily into chips, e.g. 130 becomes one 100, one 25 and one
                // 5; any remainder under 5 is not placed.
                division = (int)(amount / BetChipsData.ReturnChipValue(this.UsedBetValues[i]));
                if (division > 0)
                {
                    amount -= BetChipsData.ReturnChipValue(this.UsedBetValues[i]) * division;
                    for (int j = 0; j < division; j++)
                    {
                        this.tempIndex = i;
                        // Each chip goes through PlaceBet, so it raises BetStackAmount and flies
                        // in from the player or dealer position.
                        this.PlaceBet(isDealerHand ? this.dealerPosVector : this.playerPosVector);
                    }
                }
            }
        }

        private void ShowBetToPos(int betIndex, Vector2 moveFromPos)
        {

            // Stack slot from betCount: e.g. stackTallAmount 5 and betCount 7 give 2 steps up in
            // the second stack (7 mod 5 is 2, 7 / 5 is 1).
            Vector3 targetPos = this.BetTargetPos[betIndex] + this.stackYDisplacementVector * (this.betCount[betIndex] - this.betCount[betIndex] / this.stackTallAmount * this.stackTallAmount) + this.stackXDisplacementVector * (this.betCount[betIndex] / this.stackTallAmount);
            if (betIndex <= -1 || this.betCount[betIndex] <= -1)
            {
                Debug.LogError("Betindex = " + betIndex + "betCount" + this.betCount[betIndex]);
                Debug.Break();
                return;
            }

            // Keeps the pooled chip's z so its preset depth still orders the stack.
            targetPos.z = this.BetPreloadedChips[betIndex][this.betCount[betIndex]].position.z;
            this.BetPreloadedChips[betIndex][this.betCount[betIndex]].position = moveFromPos;
            HOTween.To(this.BetPreloadedChips[betIndex][this.betCount[betIndex]], this.chipMovementTime, new TweenParms().AutoKill(true).Ease(EaseType.Linear).NewProp("position", targetPos)
                .OnComplete(() => 
                {
                    SFXPlayer.Instance.PlayClip(this.sfxChipBet);
                    if (this.AnimationCallback != null)
                        this.AnimationCallback();
                }));
        }

        private void ResetBetToInitPos(int betIndex, int betAmount, Callback callback, bool isDealerHand = false)
        {
            // longestTime adds every chip's stagger delay on top of the move time, so the delayed
            // refresh never runs before the last tween ends.
            var longestTime = (float)this.chipMovementTime;
            for (int k = 0; k < betAmount; k++)
            {
                longestTime += (k * 0.01f);
                int chip = k;
                // Chips leave 0.01 seconds apart; chip is copied on each pass so every closure
                // sees its own index, and only the last chip fires the callback.
                HOTween.To(this.BetPreloadedChips[betIndex][k], this.chipMovementTime, new TweenParms().AutoKill(true)
                    .Delay(k * 0.01f).Ease(EaseType.Linear).NewProp("position", (Vector3)(isDealerHand ? this.dealerPosVector : this.playerPosVector))
                    .OnComplete(() =>
                    {
                        SFXPlayer.Instance.PlayClip(this.sfxChipBet);
                        if (chip == betAmount - 1 && callback != null)
                            callback();
                    }));
            }
            this.Invoke("RefreshBetTargetPositions", longestTime);
        }

        private void ResetExtraBetsToInitPos(int betIndex, int fromAmount, int toAmount, bool isDealerHand = false)
        {
            var longestTime = (float)this.chipMovementTime;
            // Moves chips from fromAmount down to toAmount + 1, that is fromAmount - toAmount
            // chips, to the dealer spot or, by default, the player spot.
            for (int k = fromAmount; k > toAmount; k--)
            {
                longestTime += (k * 0.01f);
                HOTween.To(this.BetPreloadedChips[betIndex][k], this.chipMovementTime, new TweenParms().AutoKill(true)
                    .Delay(k * 0.01f).Ease(EaseType.Linear).Prop("position", (Vector3)(isDealerHand ? this.dealerPosVector : this.playerPosVector))
                    .OnComplete(() =>
                    {
                        SFXPlayer.Instance.PlayClip(this.sfxChipBet);
                    }));
            }
            this.Invoke("RefreshBetTargetPositions", longestTime);
        }

        private bool CombineExtraBetChips()
        {
            int division = 0;
            // Starts one below the top denomination because a merge needs a larger chip above it;
            // returns after the first merge.
            for (int i = this.betCount.Length - 2; i >= 0; i--)
            {
                // Merges only when this pool is full and the next larger one still has room.
                if (this.betCount[i] == this.BetTargetPosTransforms[i].BetChipsPoolAmount - 1)
                {
                    if (this.betCount[i + 1] >= this.BetTargetPosTransforms[i + 1].BetChipsPoolAmount - 1)
                    {
                        continue;
                    }
                    // For 5 chips under 25 the ratio is 5, so 4 fives leave. With a full pool of
                    // 10 and the new five already in the total, 6 fives and one 25 still show 55.
                    division = (this.BetValuesByIndex[i + 1] / this.BetValuesByIndex[i]) - 1;
                    this.ResetExtraBetsToInitPos(i, this.betCount[i], this.betCount[i] - division);
                    this.betCount[i] -= division;
                    this.betCount[i + 1]++;
                    this.ShowBetToPos(i + 1, this.playerPosVector);
                    return true;
                }
            }
            // When no merge is possible, the total already includes the chip but no chip is drawn
            // for it.
            return false;
        }
    }
}
