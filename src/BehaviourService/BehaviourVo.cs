    /*
     * Pooled record of one actor behaviour: which material item and amount to move and from which
     * building, the target building, tile and actor, what to produce or buy, and state flags.
     * Recover puts the fields back to their start values so an instance can be reused for another
     * behaviour.
     */
    using UnityEngine;

public class BehaviourVo : IPoolInstance
    {
        public string Id;
        public  int MaterialItemId;
        public  int MaterialItemAmount;
        public  long MaterialItemFromBuildId;
        public long ToBuildId;
        public Vector2Int ToIsoPosition;
        public long ToActorId;
        public int  ProduceId;
        public int BuyItem;
        public bool IsWork;
    public bool IsPathOffset =true;
        public bool IsShopping;
        public bool IsInit= false;
        public bool IsAid = false;
        public IdeaStateType IdeaStateType;
    public void Impl()
        {
        }

        public void Recover()
        {
            // Id and ToIsoPosition are not reset here, so they keep their last values until a
            // caller overwrites them.
            MaterialItemId = 0;
            MaterialItemAmount = 0;
            MaterialItemFromBuildId = 0;
            ToBuildId = 0;
            ProduceId = 0;
            ToActorId = 0;
            BuyItem = 0;
            IsWork = false;
            // Goes back to true, not false, to match the field's initial value.
            IsPathOffset =true;
            IsShopping = false;
            IsInit = false;
            IsAid = false;
             IdeaStateType = IdeaStateType.Null;
            
        }
    }
