/*
 * Keeps one lazily created manager object that holds a list of per-type EnemyArray groups and a
 * packed list of up to 100 active enemies. CreateEnemyArray registers groups before Start runs.
 * Start then creates each group's instances and sets a static flag, after which further
 * registrations are ignored. Enemies enter the active list through AddEnemy or SpawnDynamicEnemy
 * and leave through DeactivateEnemy, which swaps the last entry into the hole. A separate static
 * cache pairs inactive spline-controller templates with the copy made from each, so each template
 * is cloned once.
 */
using UnityEngine;

[System.Serializable]
public class 	EnemyManager	: MonoBehaviour
{
	public EnemyInfo enemy_prefab			= null;
	public int		 enemy_cnt				= 100;
	public eEnemyType enemy_type		= eEnemyType.NONE;

	/// <summary>
	/// Entries 0 to m_enemy_arrays_cnt-1 hold registered groups; InitArrays sizes the array to
	/// types_cnt.
	/// </summary>
	private EnemyArray[]	m_enemy_arrays_list;
	private	int				m_enemy_arrays_cnt	= 0;
	static public int		types_cnt		= 100;
	/// <summary>
	/// Start sets this flag to true; ClearStaticData resets it.
	/// </summary>
	static	public bool			s_creating_instances;
	
	/// <summary>
	/// Entries 0 to m_active_enemy_cnt-1 are live enemies; capacity is 100.
	/// </summary>
	private EnemyInfo[]			m_active_enemy_array;
	private int					m_active_enemy_cnt;
	
	static public EnemyManager	s_instance	= null;
	static public int			s_enemy_mng_instances_cnt;
	/// <summary>
	/// Parallel with the prefab list: slot i here holds the copy made from the template in slot i
	/// there.
	/// </summary>
	static public SplineControllerEx[]	s_enemy_mng_instance_list	= new SplineControllerEx[100];
	static public SplineControllerEx[]	s_enemy_mng_prefab_list		= new SplineControllerEx[100];

	/// <summary>
	/// After this call, the next GetInstance builds a new manager and the clone cache starts empty.
	/// </summary>
	static public void ClearStaticData() {
		s_instance	= null;
		for(int i=0; i<100; ++i) {
			s_enemy_mng_instance_list[i] = null;
			s_enemy_mng_prefab_list[i] = null;
		}
		s_enemy_mng_instances_cnt = 0;
		s_creating_instances = false;
	}
	
	public void  	Start()
	{
		s_creating_instances = true;
		// Covers only the groups registered before this point.
		for(int i=0; i<m_enemy_arrays_cnt; ++i) m_enemy_arrays_list[i].CreateEnemyInstances();
	}
	
	static public EnemyManager GetInstance() { 
		// Unity's object truth test is also false for a destroyed manager, so a new one is created
		// then.
		if(!s_instance) {
			
			GameObject inst = new GameObject("2__enemy_manager_inst");
			s_instance = (EnemyManager)inst.AddComponent(typeof(EnemyManager));
			// AddEnemy and CreateEnemyArray index the arrays allocated here, so these arrays must
			// exist before either is called.
			s_instance.InitArrays();
		}
		return s_instance;
	}
	
	public void 	InitArrays() {
		m_enemy_arrays_list = new EnemyArray[types_cnt];
		m_active_enemy_array = new EnemyInfo[100];
		m_active_enemy_cnt = 0;
	}
	
	public void 	AddEnemy(EnemyInfo _enemy) {
		m_active_enemy_array[m_active_enemy_cnt] = _enemy;
		m_active_enemy_cnt++;
	}
	
	public int 		GetActiveEnemyCnt() { return m_active_enemy_cnt; }
	
	public 	void	CreateEnemyArray(int _cnt, EnemyInfo _enemy_prefab, eEnemyType _enemy_type) {
		if(s_creating_instances) return;
		
		if(m_enemy_arrays_cnt < types_cnt) {
			
			EnemyArray _array = new EnemyArray();
			
			_array.Init(_cnt, _enemy_prefab, _enemy_type);
			
			m_enemy_arrays_list[m_enemy_arrays_cnt] = _array;
			m_enemy_arrays_cnt++;
		}
		else print("!!! More than " + types_cnt.ToString() + " enemies types !!!");
		
	}
	
	/// <summary>
	/// The returned index is the handle for DeactivateEnemy. For example, with 3 active, the enemy
	/// goes to slot 3 and 3 is returned; -1 means all 100 slots are full.
	/// </summary>
	public	int		SpawnDynamicEnemy(EnemyInfo _spawned_enemy) {
		
		if(m_active_enemy_cnt < 100) {
			m_active_enemy_array[m_active_enemy_cnt] = _spawned_enemy;
			m_active_enemy_cnt++;
			
			return m_active_enemy_cnt-1;
		}
		return -1;
	}
	
	/// <summary>
	/// Swap-remove: with 5 active, removing index 1 copies slot 4 into slot 1 and tells that enemy
	/// its new index is 1. The count then becomes 4, and slot 4 lies outside the live range.
	/// </summary>
	public 	void	DeactivateEnemy(int enemy_ix) {
		
		if(enemy_ix != m_active_enemy_cnt - 1) {
			
			m_active_enemy_array[enemy_ix] = m_active_enemy_array[m_active_enemy_cnt-1];
			m_active_enemy_array[enemy_ix].SetEnemyIx(enemy_ix);
			
		}
		else {
			m_active_enemy_array[enemy_ix] = null;
		}
		
		
		m_active_enemy_cnt--;
		
		if(m_active_enemy_cnt < 0) {
			
			print("FATAL ERROR : function DeactivateEnemy(enemy_ix : int) < 0");
			m_active_enemy_cnt = 0;
		}
	}
	
	public 	void	UpdateInternalAll() {
		for(int i=0; i<m_active_enemy_cnt; ++i) m_active_enemy_array[i].UpdateInternal();
	}
	
	
	/// <summary>
	/// Only an inactive template without m_enemy_info is replaced. A cached copy is reused if one
	/// exists; otherwise the whole root is cloned and the clone's controller is returned. In all
	/// other cases the argument comes back unchanged.
	/// </summary>
	static public	SplineControllerEx	CreatePrefabInstance(SplineControllerEx _instance)
	{
		if(_instance && !_instance.gameObject.activeInHierarchy
		   && !_instance.m_enemy_info) {
			
			for(int i=0; i<s_enemy_mng_instances_cnt; ++i) {
				
				if(s_enemy_mng_prefab_list[i] == _instance && s_enemy_mng_instance_list[i]) {
					
					return s_enemy_mng_instance_list[i];
				}
			}
			
			// Roots without an EnemyInfo are not cloned and fall through to return the template
			// itself.
			if(((EnemyInfo)_instance.transform.root.gameObject.GetComponent(typeof(EnemyInfo)))) {
				
				GameObject	_root_obj = (GameObject)Object.Instantiate(_instance.transform.root.gameObject);
				
				EnemyInfo	_enemy = (EnemyInfo)_root_obj.GetComponent(typeof(EnemyInfo));
				
				SplineControllerEx	_inst_ref = _enemy.m_spline_controller;
				
				// Once 100 pairs are cached, the new copy is still returned but not remembered, so
				// the next call clones again.
				if(s_enemy_mng_instances_cnt < 100) {
					
					s_enemy_mng_instance_list[s_enemy_mng_instances_cnt] = _inst_ref;
					s_enemy_mng_prefab_list[s_enemy_mng_instances_cnt] = _instance;
					++s_enemy_mng_instances_cnt;
				}
				
				return _inst_ref;
			}
		}
		
		return _instance;
	}
	
	public		void Main ()
{}
	
}
