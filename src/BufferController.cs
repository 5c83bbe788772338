/*
 * Applies and expires buffs on a cannon or on a monster. CreateBuffer builds a Buffer and replaces
 * any older one of the same type. PrepareBuffer then applies its effect to whichever controller
 * Awake found, adding the buff to m_Buffers only when that controller exists. Every frame, Update
 * asks HandleBuffer to check each listed buff; once time is over, HandleBuffer undoes the effect
 * with negated amounts and removes it. Update then deals the accumulated per-element damage over
 * time to an on-screen monster about once a second, and ClearAllBuff zeros those totals and marks
 * every buff over so the next Update removes them.
 */
using UnityEngine;
using System.Collections.Generic;

public class BufferController : MonoBehaviour {
    /// <summary>
    /// Buffs currently in effect; entries are added only by PrepareBuffer and removed only by
    /// RemoveBuffer.
    /// </summary>
    List<Buffer> m_Buffers = new List<Buffer>();
    /// <summary>
    /// Must be set before Awake: true looks up an AttackController and false a MonsterController.
    /// Only one of the two references is ever fetched, so buff types meant for the other side are
    /// not stored.
    /// </summary>
    public bool m_CannonBuff = true;
    private AttackController _AttackController;
    private MonsterController _MonsterController;
    // 冰冻 灼烧 电击 蚀骨之毒 木之伤害持续量
    private int _DuringIceHurt = 0;
    /// <summary>
    /// Each int is the summed per-second damage of the active buffs of one element, and each Delta
    /// collects frame time toward that element's next tick.
    /// </summary>
    private float _DuringIceHurtDelta = 0;

    private int _DuringBrunHurt = 0;
    private float _DuringBrunHurtDelta = 0;

    private int _DuringThunderHurt = 0;
    private float _DuringThunderHurtDelta = 0;

    private int _DuringPosionHurt = 0;
    private float _DuringPosionHurtDelta = 0;

    private int _DuringWoodHurt = 0;
    private float _DuringWoodHurtDelta = 0;

    //记录当前灼烧BuffID 用于持续播放灼烧特效
    private int _BuffID = 0;
    /// <summary>
    /// Holds the effect name of the last burn buff prepared; Update replays it with _BuffID on
    /// every burn tick.
    /// </summary>
    private string _FireAction = string.Empty;
    void Awake() {
        if (m_CannonBuff) {
            _AttackController = gameObject.GetComponent<AttackController>();
        }
        else {
            _MonsterController = gameObject.GetComponent<MonsterController>();
        }
    }

    void Update() {
        // While the global stop counter is positive, no expiry checks or damage ticks run, though
        // each Buffer's elapsed time keeps counting.
        if ( Singleton<GlobalVariableManager>.Instance.m_StopWorking > 0 ) {
            return;
        }
        for (int i = 0; i < m_Buffers.Count;i++ ) {
            // HandleBuffer may remove the current entry, which shifts the next buffer into slot i,
            // so that buffer is checked on the following frame instead.
            HandleBuffer( m_Buffers[i] );
        }

        // Damage over time only runs on a monster host, and only while that monster is on screen;
        // off screen the tick timers do not advance.
        if (_MonsterController != null && _MonsterController.IsInScreen()) {
            if (_DuringIceHurt > 0) {// 冰冻
                _DuringIceHurtDelta += Time.deltaTime;
                // The timer resets to zero instead of subtracting one second, so a tick lands on
                // the first frame after more than one second has gathered and the leftover
                // fraction is dropped.
                if (_DuringIceHurtDelta > 1f) {
                    _DuringIceHurtDelta = 0f;
                    _MonsterController.Hurt_Normal(_DuringIceHurt);
                }
            }

            if (_DuringBrunHurt > 0) {// 燃烧
                _DuringBrunHurtDelta += Time.deltaTime;
                if (_DuringBrunHurtDelta > 1f) {
                    _DuringBrunHurtDelta = 0f;
                    _MonsterController.Hurt_Normal(_DuringBrunHurt);
                    // Burn is the only element that replays its effect on each tick.
                    DelegetManager.DoPlayEffect( _BuffID, _MonsterController.MonsterIndex, _FireAction, false );
                }
            }

            if (_DuringThunderHurt > 0) {// 电
                _DuringThunderHurtDelta += Time.deltaTime;
                if (_DuringThunderHurtDelta > 1f) {
                    _DuringThunderHurtDelta = 0f;
                    _MonsterController.Hurt_Normal(_DuringThunderHurt);
                }
            }

            if (_DuringPosionHurt > 0) {// 中毒
                _DuringPosionHurtDelta += Time.deltaTime;
                if (_DuringPosionHurtDelta > 1f) {
                    _DuringPosionHurtDelta = 0f;
                    _MonsterController.Hurt_Normal(_DuringPosionHurt);
                }
            }

            if (_DuringWoodHurt > 0) {// 木
                _DuringWoodHurtDelta += Time.deltaTime;
                if (_DuringWoodHurtDelta > 1f) {
                    _DuringWoodHurtDelta = 0f;
                    _MonsterController.Hurt_Normal(_DuringWoodHurt);
                }
            }
        }
    }

    public void CreateBuffer(int bufferID) {
        // IDs of zero or less are ignored.
        if (bufferID > 0) { 
            // If the same ID is already active, only its clock restarts, so its effect is not
            // applied a second time.
            Buffer buffer = GetBufferById( bufferID );
            if ( buffer == null ) {
                buffer = new Buffer( bufferID );
                // If a different ID of an already active type arrives, the old buff is forced over
                // and HandleBuffer at once undoes its effect and removes it. Only then is the new
                // one applied, so this path leaves one buff per type in the list.
                Buffer oldBuffer = GetBufferByType( buffer.BufferType );
                if (oldBuffer!=null) {// 如果以前已经有了同一个类型buff 先清除掉之前buff
                    oldBuffer.SetTimeOver();
                    HandleBuffer( oldBuffer );
                }
                PrepareBuffer( buffer );
            }
            else {
                buffer.ResetTime();// buff产生覆盖行为  重置buff时间即可
            }
            
        }
    }

    public void ClearAllBuff() {

        // 更是为了清除hp
        _DuringIceHurt = 0;
        _DuringBrunHurt = 0;
        _DuringPosionHurt = 0;
        _DuringThunderHurt = 0;
        _DuringWoodHurt = 0;

        // Only the flags are set here; speed, attack and effect changes are undone on the next
        // Update that is not stopped. Because the totals are already zero, the later subtraction
        // in HandleBuffer goes negative and is clamped back to zero.
        for ( int i = 0; i < m_Buffers.Count; i++ ) {
            m_Buffers[i].SetTimeOver();
        }
        // 清空后在HandleBuffer里会讲此buff清除
    }
    /// <summary>
    /// Applies a new buff and stores it. If the needed controller is missing or the type has no
    /// case, the buff is not stored and this class never refers to it again.
    /// </summary>
    private void PrepareBuffer(Buffer buffer) {
        if ( buffer != null ) {
            switch ( ( BuffTypes )buffer.BufferType ) {
                case BuffTypes.BT_IceAttack://冰冻 按一定比率减少速度
                    if (_MonsterController != null) {
                        _MonsterController.FrozenMonster();
                        // A positive BufferValue is used as a flat per-second amount; otherwise
                        // GetHurtHp turns BufferPercent into an amount. HandleBuffer makes the
                        // same choice when it subtracts.
                        if ( buffer.BufferValue > 0 ) {
                            _DuringIceHurt += buffer.BufferValue;
                        }
                        else {
                            _DuringIceHurt += _MonsterController.GetHurtHp( buffer.BufferPercent );
                        }
                        _MonsterController.CreateEffect( buffer.EffectAction, false, buffer.ID ,Vector3.zero);
                        // Hurt_Buff receives the element's running total, not just this buff's
                        // share.
                        _MonsterController.Hurt_Buff( _DuringIceHurt );
                        m_Buffers.Add( buffer );
                    }
                    break;
                case BuffTypes.BT_BrunAttack://灼烧 直接伤害
                    if (_MonsterController != null) {
                        if ( buffer.BufferValue > 0 ) {
                            _DuringBrunHurt += buffer.BufferValue;
                        }
                        else {
                            _DuringBrunHurt += _MonsterController.GetHurtHp( buffer.BufferPercent );
                        }
                        _MonsterController.Hurt_Buff( _DuringBrunHurt );
                        _MonsterController.CreateEffect( buffer.EffectAction, true,buffer.ID ,Vector3.zero);
                        m_Buffers.Add( buffer );
                        // These two fields let Update replay this burn effect on every damage
                        // tick.
                        _FireAction = buffer.EffectAction;
                        _BuffID = buffer.ID;
                    }
                    break;
                case BuffTypes.BT_ThunderAttack://电击  按一定比率减少速度
                    if (_MonsterController != null) {
                        _MonsterController.ThunderMonster();
                        if ( buffer.BufferValue > 0 ) {
                            _DuringThunderHurt += buffer.BufferValue;
                        }
                        else {
                            _DuringThunderHurt += _MonsterController.GetHurtHp( buffer.BufferPercent );
                        }
                        _MonsterController.CreateEffect( buffer.EffectAction, true ,buffer.ID ,Vector3.zero);
                        _MonsterController.Hurt_Buff( _DuringThunderHurt );
                        m_Buffers.Add( buffer );
                    }
                    break;
                case BuffTypes.BT_PoisonAttack://蚀骨之毒  按一定比率减速 每秒持续伤害
                    if (_MonsterController != null) {
                        if ( buffer.BufferValue > 0 ) {
                            _DuringPosionHurt += buffer.BufferValue;
                        }
                        else {
                            _DuringPosionHurt += _MonsterController.GetHurtHp( buffer.BufferPercent );
                        }
                        // Poison takes its speed change from Param rather than from the amount
                        // fields.
                        _MonsterController.SetAddSpeedPer( buffer.Param );
                        _MonsterController.CreateEffect( buffer.EffectAction, true,buffer.ID ,Vector3.zero);
                        _MonsterController.Hurt_Buff( _DuringPosionHurt );
                        m_Buffers.Add( buffer );
                    }
                    break;
                case BuffTypes.BT_WoodAttack://回春药-buff为木之伤害，释放特效后，使敌人按一定比率减速
                    if (_MonsterController != null) {
                        if ( buffer.BufferValue > 0 ) {
                            // Wood works the other way round: the amount fields change speed, and
                            // Param is added to the per-second damage.
                            _MonsterController.SetAddSpeed( buffer.BufferValue );
                        }
                        else {
                            _MonsterController.SetAddSpeedPer( buffer.BufferPercent );
                        }
                        _DuringWoodHurt += buffer.Param;
                        _MonsterController.CreateEffect( buffer.EffectAction, false, buffer.ID, Vector3.zero );
                        _MonsterController.Hurt_Buff( _DuringWoodHurt );
                        m_Buffers.Add( buffer );
                    }
                    break;

                case BuffTypes.BT_IceAttackRate:
                case BuffTypes.BT_BrunAttackRate:
                case BuffTypes.BT_ThunderAttackRate:
                case BuffTypes.BT_PoisonAttackRate:
                case BuffTypes.BT_WoodAttackRate:
                    if (_AttackController != null) {
                        // All five rate types pass their own type and the percent to the gun;
                        // HandleBuffer later passes the negated percent.
                        _AttackController.GetGun().SetElementValue( buffer.BufferType, buffer.BufferPercent );
                        m_Buffers.Add( buffer );
                    }
                    break;
                case BuffTypes.BT_Attack:
                    if (_AttackController != null) {
                        if ( buffer.BufferValue > 0 ) {
                            _AttackController.GetGun().SetAddAttack( buffer.BufferValue );
                        }
                        else {
                            _AttackController.GetGun().SetAddAttackPer( buffer.BufferPercent );
                        }
                        m_Buffers.Add( buffer );
                    }
                    break;
                case BuffTypes.BT_CritRate:
                    if (_AttackController != null) {
                        if ( buffer.BufferPercent > 0 ) {
                            _AttackController.GetGun().SetAddCritRate( buffer.BufferPercent );
                        }
                        m_Buffers.Add( buffer );
                    }
                    break;
                case BuffTypes.BT_AttackRate:
                    if (_AttackController != null) {
                        if ( buffer.BufferValue > 0 ) {
                            _AttackController.GetGun().SetAddAttackRate( buffer.BufferValue );
                        }
                        else {
                            _AttackController.GetGun().SetAddAttackRatePer (buffer.BufferPercent);
                        }
                        m_Buffers.Add( buffer );
                    }
                    break;
                case BuffTypes.BT_MonsterDoubleDrop:
                    if ( _MonsterController != null ) {
                        // DoubleDrop is assigned rather than added, and HandleBuffer sets it back
                        // to 0.
                        _MonsterController.DoubleDrop = buffer.BufferValue;
                        m_Buffers.Add( buffer );
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Reverts a buff once it has timed out or been forced over, then removes it. Each case mirrors
    /// PrepareBuffer with negated amounts or release calls, and buffs that CanHandle rejects are
    /// skipped entirely.
    /// </summary>
    private void HandleBuffer(Buffer buffer ) {
        if ( buffer != null && buffer.CanHandle()) {


            // 技能效果持续到时间后则移除
            switch ( ( BuffTypes )buffer.BufferType ) {
                case BuffTypes.BT_IceAttack:
                    if (_MonsterController != null && buffer.IsTimeOver()) {
                        _MonsterController.ReleaseFrozen();
                        DelegetManager.DoStopEffect( buffer.ID, _MonsterController.MonsterIndex );
                        if ( buffer.BufferValue > 0 ) {
                            _DuringIceHurt -= buffer.BufferValue;
                        }
                        else {
                            // The percent amount is recomputed here rather than stored, so it may
                            // differ from what was added; the clamp below keeps the total from
                            // going below zero.
                            _DuringIceHurt -= _MonsterController.GetHurtHp( buffer.BufferPercent );
                        }
                        if ( _DuringIceHurt < 0 ) {
                            _DuringIceHurt = 0;
                        }
                        RemoveBuffer( buffer );
                    }
                    break;
                case BuffTypes.BT_BrunAttack:
                    if (_MonsterController != null && buffer.IsTimeOver()) {
                        if ( buffer.BufferValue > 0 ) {
                            _DuringBrunHurt -= buffer.BufferValue;
                        }
                        else {
                            _DuringBrunHurt -= _MonsterController.GetHurtHp( buffer.BufferPercent );
                        }
                        DelegetManager.DoStopEffect( buffer.ID, _MonsterController.MonsterIndex );
                        if ( _DuringBrunHurt < 0 ) {
                            _DuringBrunHurt = 0;
                        }
                        RemoveBuffer( buffer );
                    }
                    break;
                case BuffTypes.BT_ThunderAttack:
                    if (_MonsterController != null && buffer.IsTimeOver()) {
                        _MonsterController.ReleaseThunder();
                        DelegetManager.DoStopEffect( buffer.ID, _MonsterController.MonsterIndex );
                        if ( buffer.BufferValue > 0 ) {
                            _DuringThunderHurt -= buffer.BufferValue;
                        }
                        else {
                            _DuringThunderHurt -= _MonsterController.GetHurtHp( buffer.BufferPercent );
                        }
                        if ( _DuringThunderHurt < 0 ) {
                            _DuringThunderHurt = 0;
                        }
                        RemoveBuffer( buffer );
                    }
                    break;
                case BuffTypes.BT_PoisonAttack:
                    if (_MonsterController != null && buffer.IsTimeOver()) {
                        DelegetManager.DoStopEffect( buffer.ID, _MonsterController.MonsterIndex );
                        if ( buffer.BufferValue > 0 ) {
                            _DuringPosionHurt -= buffer.BufferValue;
                        }
                        else {
                            _DuringPosionHurt -= _MonsterController.GetHurtHp( buffer.BufferPercent );
                        }
                        // Negating Param undoes the speed change made when poison was applied.
                        _MonsterController.SetAddSpeedPer( buffer.Param * -1 );
                        if ( _DuringPosionHurt < 0 ) {
                            _DuringPosionHurt = 0;
                        }
                        RemoveBuffer( buffer );
                    }
                    break;
                case BuffTypes.BT_WoodAttack:
                    if (_MonsterController != null && buffer.IsTimeOver()) {
                        DelegetManager.DoStopEffect( buffer.ID, _MonsterController.MonsterIndex );
                        if ( buffer.BufferValue > 0 ) {
                            _MonsterController.SetAddSpeed( buffer.BufferValue * -1 );
                        }
                        else {
                            _MonsterController.SetAddSpeedPer( buffer.BufferPercent * -1 );
                        }


                        // With a Param of 20, preparing adds 20 to the wood total and this step
                        // takes it back to 0.
                        _DuringWoodHurt -= buffer.Param;
                        if ( _DuringWoodHurt < 0 ) {
                            _DuringWoodHurt = 0;
                        }


                        RemoveBuffer( buffer );
                    }
                    break;

                case BuffTypes.BT_IceAttackRate:
                case BuffTypes.BT_BrunAttackRate:
                case BuffTypes.BT_ThunderAttackRate:
                case BuffTypes.BT_PoisonAttackRate:
                case BuffTypes.BT_WoodAttackRate:
                    if (_AttackController != null && buffer.IsTimeOver()) {
                        if ( buffer.BufferPercent > 0 ) {
                            // The gun value is only reverted when BufferPercent is positive.
                            _AttackController.GetGun().SetElementValue( buffer.BufferType, buffer.BufferPercent * -1 );
                        }
                        RemoveBuffer( buffer );
                    }
                    break;
                case BuffTypes.BT_Attack:
                    if (_AttackController != null && buffer.IsTimeOver()) {
                        if ( buffer.BufferValue > 0 ) {
                            _AttackController.GetGun().SetAddAttack( buffer.BufferValue * -1 );
                        }
                        else {
                            _AttackController.GetGun().SetAddAttackPer( buffer.BufferPercent * -1 );
                        }
                        RemoveBuffer( buffer );
                    }
                    break;
                case BuffTypes.BT_CritRate:
                    if (_AttackController != null && buffer.IsTimeOver()) {
                        if ( buffer.BufferPercent > 0 ) {
                            _AttackController.GetGun().SetAddCritRate( buffer.BufferPercent * -1 );
                        }
                        RemoveBuffer( buffer );
                    }
                    break;
                case BuffTypes.BT_AttackRate:
                    if (_AttackController != null && buffer.IsTimeOver()) {
                        if ( buffer.BufferValue > 0 ) {
                            _AttackController.GetGun().SetAddAttackRate( buffer.BufferValue * -1 );
                        }
                        else {
                            _AttackController.GetGun().SetAddAttackRatePer( buffer.BufferPercent * -1 );
                        }
                        RemoveBuffer( buffer );
                    }
                    break;
                case BuffTypes.BT_MonsterDoubleDrop:
                    if ( _MonsterController != null && buffer.IsTimeOver() ) {
                        _MonsterController.DoubleDrop = 0;
                        RemoveBuffer( buffer );
                    }
                    break;
            }

            
        }
    }

    /// <summary>
    /// Remove drops the first matching reference from the list; nothing else is released here.
    /// </summary>
    private void RemoveBuffer( Buffer buffer ) {
        m_Buffers.Remove( buffer );
        buffer = null;
    }

    /// <summary>
    /// Returns the first buff with this ID, or null; CreateBuffer uses it to detect the same buff
    /// being applied again.
    /// </summary>
    private Buffer GetBufferById(int id) {
        for ( int i = 0; i < m_Buffers.Count; i++ ) {
            Buffer buffer = m_Buffers[i];
            if (buffer != null && buffer.ID == id) {
                return buffer;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first buff of this type, or null; CreateBuffer uses it to find the buff to
    /// replace.
    /// </summary>
    private Buffer GetBufferByType( int type ) {
        for ( int i = 0; i < m_Buffers.Count; i++ ) {
            Buffer buffer = m_Buffers[i];
            if ( buffer != null && buffer.BufferType == type ) {
                return buffer;
            }
        }
        return null;
    }
}
