/*
 * Runs one battle as a chain of callbacks that move through launch, hero and monster phases one
 * unit at a time. Init puts every hero in the launch pool and every monster in the monster action
 * list. LaunchHero takes a hero out of the pool, and an OnUnitActionEnd call in the Launch state
 * starts the hero phase. Each phase walks _currentActionList by _unitId through StartUnitAction,
 * OnUnitAttackStart and OnUnitActionEnd. When the index passes the end of the list, OnUnitTurnEnd
 * chains the hero phase to the monster phase and then to OnBattleTurnEnd, which decides a win, a
 * loss or the next turn.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleTurnController
{
    /// <summary>
    /// In the Over state OnUnitActionEnd only logs and starts no further action.
    /// </summary>
    public enum State { Launch, Hero, Monster, Over }
    
    private State _state;
    public State state 
    {
        get { return _state; }
        set { _state = value; }
    }
    
    /// <summary>
    /// Changes the outcome rules in OnBattleTurnEnd and OnMonsterDead. Clearing every monster wins
    /// only once crownNum reaches battleCrownTotalNum, and an empty launch pool counts as a win
    /// instead of a loss.
    /// </summary>
    public bool isCoinBoatBattle = false;
    public BattleController battleController;
    /// <summary>
    /// Starts at 0 and is raised by OnBattleTurnEnd only when the battle goes on; while it is 0 the
    /// monster phase is skipped.
    /// </summary>
    public int turnNum;
    /// <summary>
    /// Hero most recently passed to LaunchHero. It is appended to the hero action list when the
    /// hero phase ends, and it must be non-null for the Launch state to start the hero phase.
    /// </summary>
    public GameObject selectedHero;
    
    private List<GameObject> _heroObjList;
    private List<GameObject> _monsterObjList;
    /// <summary>
    /// Heroes still available to launch; once it is empty, the next turn end finishes the battle.
    /// </summary>
    private List<GameObject> _launchList;
    
    public List<GameObject> LaunchList
    {
        get { return _launchList; }
        set { _launchList = value; }
    }
    
    /// <summary>
    /// Heroes already launched, in launch order, which act in the hero phase; it starts empty and
    /// grows only when a hero phase ends.
    /// </summary>
    private List<GameObject> _heroActionList;
    private List<GameObject> _monsterActionList;
    
    public List<GameObject> MonsterActionList 
    {
        get{return _monsterActionList;}
    }
    public List<GameObject> HeroActionList
    {
        get { return _heroActionList; }
    }
    
    
    /// <summary>
    /// Index into _currentActionList of the unit being processed. The skip path in StartUnitAction
    /// and OnUnitAttackStart advance it; announcing a live unit does not.
    /// </summary>
    private int _unitId;
    private Vector3 _monsterPos;
    
    /// <summary>
    /// Refers to the hero list or the monster list itself, so removals by OnHeroDead or
    /// OnMonsterDead during a phase shrink the list being walked.
    /// </summary>
    private List<GameObject> _currentActionList;
    private GameObject currentActionUnit;
    /// <summary>
    /// Hero flagged isLastUnit in the current hero phase, kept so the flag can be cleared when the
    /// next hero phase starts.
    /// </summary>
    private Hero lastActionHero;
    
    public delegate void OnUnitActionStartDelegate(GameObject target);
    public OnUnitActionStartDelegate onUnitActionStart;
    
    public delegate void OnBattleTurnEndDelegate();
    public OnBattleTurnEndDelegate onBattleTurnEnd;
    
    public delegate void OnBattleOverDelegate(bool isWin);
    public OnBattleOverDelegate onBattleOver;
    
    
    /// <summary>
    /// Stores the two lists by reference, so Shutdown later clears the caller's lists too. The hero
    /// action list starts empty because heroes enter it only after being launched.
    /// </summary>
    public void Init(List<GameObject> heroObjList, List<GameObject> monsterObjList)
    {
        turnNum = 0;
        _unitId = 0;

        _heroObjList = heroObjList;
        _monsterObjList = monsterObjList;

        _launchList = new List<GameObject>();
        _heroActionList = new List<GameObject>();
        _monsterActionList = new List<GameObject>();

        //GameObject是引用类型的
        for(int i = 0, max = _heroObjList.Count; i < max; i++)
        {
            GameObject gameObj = _heroObjList[i];
            _launchList.Add(gameObj);
        }
        
        for(int i = 0, max = _monsterObjList.Count; i < max; i++)
        {
            GameObject gameObj = _monsterObjList[i];
            _monsterActionList.Add(gameObj);
        }
    }
    
    /// <summary>
    /// Only resets the phase; nothing runs until a hero is picked with LaunchHero and an active
    /// unit is reported through OnUnitActionEnd.
    /// </summary>
    public void StartBattleTurn()
    {
        _state = State.Launch;
    }
    
    public void OnBattleTurnEnd()
    {
        Debug.Log("---------------------------------Battle Turn End--------------------------------------");
        Debug.Log("isCoinBoatBattle: " + isCoinBoatBattle);
        Debug.Log("Monster Count: " + _monsterActionList.Count);
        Debug.Log("Crown Num: " + battleController.battleInfoVO.crownNum);
        Debug.Log("Crown Total: " + battleController.battleInfoVO.battleCrownTotalNum);
        Debug.Log("Launch Count: " + _launchList.Count);
        // With no monsters left, a normal battle is won. A coin-boat battle is won only if
        // crownNum has reached battleCrownTotalNum; otherwise it falls through to the launch-pool
        // check.
        if (this._monsterActionList.Count <= 0) {
            if (isCoinBoatBattle == true) {
                if (battleController.battleInfoVO.crownNum >= battleController.battleInfoVO.battleCrownTotalNum) {
                    SetBattleOver(true);
                    return;
                }
            } else {
                SetBattleOver(true);
                return;
            }
        }
        // An empty launch pool ends the battle, as a win for a coin-boat battle and a loss
        // otherwise. Example: monsters remain, the pool is empty and isCoinBoatBattle is false,
        // which gives SetBattleOver(false).
        if (this._launchList.Count <= 0) {
            if (isCoinBoatBattle == true) {
                SetBattleOver(true);
            } else {
                SetBattleOver(false);
            }
            
            return;
        }
        
        // Reached only when the battle continues; a turnNum of 1 or more lets monsters act from
        // the second pass on.
        turnNum++;
        
        //下回合刷新战斗目标
        if(onBattleTurnEnd != null)
        {
            onBattleTurnEnd.Invoke();
        }
    }
    
    public void LaunchHero(GameObject hero)
    {
        selectedHero = hero;
        // Taking the hero out of the pool is what lets an empty pool end the battle; a hero not in
        // the pool is still selected.
        if (this._launchList.Contains(selectedHero) == true)
        {
            this._launchList.Remove(selectedHero);
        }
    }
    
    private void StartUnitAction()
    {
        if(this._unitId < this._currentActionList.Count)
        {
            GameObject gameObj = this._currentActionList[this._unitId];
            Role role = null;
            // A unit is usable only if it exists, is active, has a Role and has positive
            // remainingHp.
            if (gameObj != null && gameObj.activeSelf == true) {
                role = gameObj.GetComponent<Role>();
            }
            
            // A live unit is announced without moving _unitId forward; OnUnitAttackStart does that
            // later.
            if (role != null && role.remainingHp > 0) {
                this.currentActionUnit = gameObj;
                
                if(this.onUnitActionStart != null) {
                    this.onUnitActionStart.Invoke(this.currentActionUnit);
                } else {
                    Debug.Log("TurnController Can't Find [onUnitActionStart] Callback");
                }
            } else {
                // An unusable unit is skipped by moving the index forward and calling
                // OnUnitActionEnd(null), which calls back here, so dead units are passed over by
                // recursion until a live unit or the end of the list.
                this.currentActionUnit = null;
                this._unitId++;
                this.OnUnitActionEnd(null);
            }
        }
        else
        {
            this.OnUnitTurnEnd();
        }
    }
    
    /// <summary>
    /// Called once the announced unit begins its attack. It moves _unitId forward so the next
    /// OnUnitActionEnd picks the following unit, then calls SpAttack for a hero or Attack for a
    /// monster that is not in its Die state. If no attack is possible, the action ends at once
    /// through OnUnitActionEnd(null).
    /// </summary>
    public void OnUnitAttackStart()
    {
        if (this._unitId < this._currentActionList.Count) {
            this._unitId++;
            if (currentActionUnit != null) {
                if (this._state == State.Hero) {
                    Hero hero = currentActionUnit.GetComponent<Hero>();
                    
                    if (hero != null && hero.GetState() != HeroActFSM.States.Die) {
                        hero.SpAttack();
                        return;
                    }
                } else if (this._state == State.Monster) {
                    
                    Monster monster = currentActionUnit.GetComponent<Monster>();
                    if (monster != null && monster.GetState() != MonsterActFSM.States.Die) {
                        monster.Attack();
                        return;
                    }
                }
            }
            Debug.Log("Can't Find Object when unit action over: [" + this._state + "] ID[" + this._unitId + "] in List: " + this._currentActionList.Count);
            OnUnitActionEnd(null);
        } else {
            this.OnUnitTurnEnd();
        }
    }
    
    public void OnUnitActionEnd(GameObject obj)
    {
        // A null or inactive unit is treated as a finished action, and the walk goes on with the
        // current index. An active unit is routed by phase.
        if(obj != null && obj.activeSelf == true)
        {
            switch(this._state)
            {
                case State.Launch:
                    // In Launch, nothing starts until a hero has been selected with LaunchHero.
                    if(this.selectedHero != null)
                    {
                        this.StartHeroTurn();
                    }
                    break;
                case State.Hero:
                    this.StartUnitAction();
                    break;
                case State.Monster:
                    this.StartUnitAction();
                    break;
                case State.Over:
                    Debug.Log("============ Battle is Over ============");
                    break;
            }
        }
        else
        {
            string name = "Null";
            if (obj != null)
            {
                name = obj.name;
            }
            Debug.Log("Battle Phase: " + this._state + "> Unit was can't use: " + name);
            Debug.Log("Unit List Count: " + this._currentActionList.Count);
            this.StartUnitAction();
        }
    }
    
    public void OnHeroDead(GameObject obj)
    {
        // Removing a dead hero keeps it out of later hero phases. It stays in _heroObjList, which
        // SetHeroBattleOverAction filters by activeSelf instead.
        if(this._heroActionList.Contains(obj) == true)
        {
            this._heroActionList.Remove(obj);
        }
    }
    
    public void OnMonsterDead(GameObject obj)
    {
        Debug.Log(">>> Monster Dead: " + obj.name + ": " + obj.activeInHierarchy);
        if(this._monsterActionList.Contains(obj) == true)
        {
            this._monsterActionList.Remove(obj);
            
            // The battle can end here mid-phase, as soon as the last monster dies, under the same
            // crown rule as OnBattleTurnEnd.
            if(this._monsterActionList.Count == 0)
            {
                if (isCoinBoatBattle == true) {
                    if (battleController.battleInfoVO.crownNum >= battleController.battleInfoVO.battleCrownTotalNum) {
                        SetBattleOver(true);
                    }
                } else {
                    SetBattleOver(true);
                }
            }
        }
        else
            Debug.Log("Can't Find Monster [" + obj.name + "] in the ActionList");
    }
    
    private void StartHeroTurn()
    {
        this._unitId = 0;
        this._state = State.Hero;
        this._currentActionList = this._heroActionList;
        
        // The flag moves from the previous phase's final hero to the final hero of the current
        // list.
        if (this.lastActionHero != null) {
            lastActionHero.isLastUnit = false;
        }
        
        // The last entry is taken before selectedHero is appended at the end of the phase, so a
        // hero launched this turn does not act until the next hero phase.
        if (_heroActionList.Count > 0) {
            GameObject gameObj = _heroActionList[_heroActionList.Count-1];
            lastActionHero = gameObj.GetComponent<Hero>();
            lastActionHero.isLastUnit = true;
        }
        
        this.StartUnitAction();
    }
    
    private void StartMonsterTurn()
    {
        // On the first turn monsters do not act. Example: the first launch finds the hero action
        // list empty, so the hero phase ends at once and the hero is appended. With turnNum still
        // 0, control goes straight to OnBattleTurnEnd, which raises turnNum to 1.
        if (turnNum < 1) {
            OnBattleTurnEnd();
        } else {
            this._unitId = 0;
            this._state = State.Monster;
            this._currentActionList = this._monsterActionList;
            this.StartUnitAction();
        }
    }
    
    private void OnUnitTurnEnd()
    {
        if(this._state == State.Hero)
        {
            // Appends whatever selectedHero holds, so the launched hero first acts on the
            // following turn.
            this._heroActionList.Add(this.selectedHero);
            this.StartMonsterTurn();
        }
        else if(this._state == State.Monster)
        {
            this.OnBattleTurnEnd();
        }
    }
    
    private void SetBattleOver(bool isWin)
    {
        // Only invokes the callback; _state is not changed here.
        if(this.onBattleOver != null)
        {
            this.onBattleOver.Invoke(isWin);
        }
        else
        {
            Debug.Log(">>>>>>>>>>>>>Can't Find Battle Over callback");
        }
    }
    
    public void SetHeroBattleOverAction(bool isWin)
    {
        for (int i = 0, max = _heroObjList.Count; i < max; i++) {
            GameObject gameObj = _heroObjList[i];
            // Inactive heroes are left as they are. Active heroes have their watcher data cleared
            // first; winners switch to Win with gravity on and zero drag, and losers go back to
            // Idle.
            if (gameObj != null && gameObj.activeSelf) {
                Hero hero = gameObj.GetComponent<Hero>();

                hero.stateWatcher.CleanData();
                if (isWin == true) {
                    hero.SetState(HeroActFSM.States.Win);
                    hero.isUsingGravity = true;
                    hero.rigidbody.drag = 0;
                } else {
                    hero.SetState(HeroActFSM.States.Idle);
                }
            }
        }
    }
    
    public void Shutdown()
    {
        onBattleTurnEnd = null;
        onUnitActionStart = null;
        onBattleOver = null;
        
        // Clearing before nulling also empties the lists given to Init and Reset, because they are
        // held by reference.
        _heroObjList.Clear();
        _heroObjList = null;
        
        _monsterObjList.Clear();
        _monsterObjList = null;
        
        _launchList.Clear();
        _launchList = null;
        
        _heroActionList.Clear();
        _heroActionList = null;
        
        _monsterActionList.Clear();
        _monsterActionList = null;
    }
    
    public void Reset(List<GameObject> launchList)
    {
        // Adopts the given pool by reference and empties the hero action list. Monsters,
        // selectedHero and _state are left as they are; StartBattleTurn sets the state back to
        // Launch.
        turnNum = 0;
        _launchList = launchList;
        _heroActionList.Clear();
        _heroActionList = new List<GameObject>();
    }
}
