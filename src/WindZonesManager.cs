/*
 * Bends and damages objects around short-lived wind sources. AddWindZone claims one of 20 zone
 * slots, finds colliders in range with OverlapSphere and attaches the zone to a per-object record
 * from a pool of 20, each of which holds up to 5 zones. Each frame, Update releases records left
 * with no zones and restores their material. For the remaining records it calls UpdateWindZone and
 * writes the resulting push and damage into a per-renderer property block. RemoveWindZone detaches
 * a sender's zone from every record, and the records read the manager through s_instance, which is
 * set in Awake.
 */
using System;
using UnityEngine;

[Serializable]
public class WindZoneMaterialData
{
	public Material normal_material;
	
	public Material destroyed_material;
}

[Serializable]
public class ObjectWindZoneData
{
	/// <summary>
	/// Non-null while the record tracks an object; AddWindZone also reuses records whose zone slots
	/// are all empty.
	/// </summary>
	public Transform m_transform;
	
	public Renderer m_renderer;
	
	/// <summary>
	/// Holds the material the renderer had when the record was claimed. It is restored when the
	/// record is freed and is matched against materials_list to find the destroyed variant.
	/// </summary>
	public Material m_shared_material;
	
	/// <summary>
	/// Holds the smoothed horizontal push, which is sent to the shader and used to offset the first
	/// child.
	/// </summary>
	public Vector3 m_windzone_dir = Vector3.zero;
	
	public WindZoneData[] m_zones_data = new WindZoneData[5];
	
	public float m_particle_timer;
	
	public float[] m_zone_anim_timer = new float[5];
	
	public float[] m_zone_anim_speed = new float[5];
	
	public bool m_destroyed;
	
	public float m_tree_damage;
	
	public virtual void ClearWindZones()
	{
		for (int i = 0; i < this.m_zones_data.Length; ++i)
		{
			this.m_zones_data[i] = null;
		}
	}
	
	public virtual bool IsFree()
	{
		for (int i = 0; i < this.m_zones_data.Length; ++i)
		{
			if (this.m_zones_data[i] != null)
			{
				return false;
			}
		}
		return true;
	}
	
	public virtual void AddWindZone(WindZoneData _zone_data)
	{
		// Takes the first empty slot of the 5; when all are full, the zone is ignored for this
		// object.
		for (int i = 0; i < this.m_zones_data.Length; ++i)
		{
			if (this.m_zones_data[i] == null)
			{
				this.m_zones_data[i] = _zone_data;
				if (_zone_data.m_wind_zone_attack_time != 0)
				{
					// The start delay grows with distance: attack time 1 and a zone 330 units away
					// give a timer of 2, so the explosion curve stays at 0 until the timer falls
					// below 1.
					this.m_zone_anim_timer[i] = _zone_data.m_wind_zone_attack_time + Vector3.Distance(_zone_data.m_windzone_pos, this.m_transform.position) / 330f;
					this.m_zone_anim_speed[i] = UnityEngine.Random.Range(0.8f, 1.2f);
				}
				// Resetting the cooldown lets a new zone spawn a destruction effect straight away.
				this.m_particle_timer = 0;
				if (WindZonesManager.s_instance.use_texture_cutoff)
				{
					if (!this.m_destroyed)
					{
						// An object that already shows a destroyed material stays destroyed, at
						// the full damage of 0.7.
						this.m_destroyed = WindZonesManager.s_instance.IsDestroyedMaterial(this.m_renderer.sharedMaterial);
					}
					this.m_tree_damage = this.m_destroyed ? 0.7f : 0;
				}
				else
				{
					this.m_destroyed = false;
					this.m_tree_damage = 0;
				}
				break;
			}
		}
	}
	
	public virtual void RemoveWindZone(WindZoneData _zone_data)
	{
		for (int i = 0; i < this.m_zones_data.Length; ++i)
		{
			if (this.m_zones_data[i] == _zone_data)
			{
				this.m_zones_data[i] = null;
				break;
			}
		}
	}
	
	public virtual void UpdateWindZone()
	{
		Vector3 vector = this.m_renderer.bounds.center;
		Vector3 push_sum = Vector3.zero;
		bool flag = false;
		for (int i = 0; i < this.m_zones_data.Length; ++i)
		{
			if (this.m_zones_data[i] != null)
			{
				WindZoneData windZoneData = this.m_zones_data[i];
				// Distance is measured from the renderer's bounds centre and on the horizontal
				// plane only.
				Vector3 value = vector - windZoneData.m_windzone_pos;
				value.y = 0;
				Vector3 push = value.normalized;
				// The falloff is 1 at the zone centre and 0 at its radius; for example, 5 units
				// from a radius-10 zone gives 0.5.
				float num = 1f - Mathf.Clamp01(value.magnitude / windZoneData.m_windzone_radius);
				float num2 = 0;
				if (windZoneData.m_wind_zone_attack_time != 0)
				{
					if (this.m_zone_anim_timer[i] > 0)
					{
						// Curve time runs from 0 to 1 over the last attack_time of the timer,
						// which ticks at the per-object random speed.
						float time = Mathf.Clamp01(1f - this.m_zone_anim_timer[i] / windZoneData.m_wind_zone_attack_time);
						num2 = WindZonesManager.s_instance.EvaluateExplosionCurve(time);
						this.m_zone_anim_timer[i] -= this.m_zone_anim_speed[i] * Time.deltaTime;
						// Destruction needs the curve past 0.5 and the object inside three
						// quarters of the radius. flag requests the effect below, and m_destroyed
						// becomes true only when texture cutoff is on.
						if (!this.m_destroyed && num2 > 0.5f && num > 0.25f)
						{
							flag = true;
							this.m_destroyed = WindZonesManager.s_instance.use_texture_cutoff;
						}
						if (this.m_destroyed)
						{
							// Damage rises by 3 × speed × deltaTime / attack_time, so with speed 1
							// and attack time 1 it reaches the 0.7 cap in about 0.23 seconds.
							this.m_tree_damage = Mathf.Clamp(this.m_tree_damage + 3f * (this.m_zone_anim_speed[i] * Time.deltaTime) / windZoneData.m_wind_zone_attack_time, 0f, 0.7f);
							for (int j = 0; j < WindZonesManager.s_instance.materials_list.Length; ++j)
							{
								if (WindZonesManager.s_instance.materials_list[j].normal_material == this.m_shared_material)
								{
									this.m_renderer.sharedMaterial = WindZonesManager.s_instance.materials_list[j].destroyed_material;
									break;
								}
							}
						}
						num2 *= windZoneData.m_windzone_intensity;
					}
				}
				else
				{
					num2 = windZoneData.m_windzone_intensity;
				}
				push *= num * num2;
				push_sum += push;
			}
		}
		// The summed push is capped at length 20 and approached at a rate of deltaTime × 10, which
		// smooths jumps as zones come and go.
		push_sum = Vector3.ClampMagnitude(push_sum, 20f);
		this.m_windzone_dir = Vector3.Lerp(this.m_windzone_dir, push_sum, Time.deltaTime * 10f);
		// The first child is placed half the bounds height above the centre and shifted
		// horizontally by the push.
		if (this.m_transform.childCount > 0)
		{
			Transform child = this.m_transform.GetChild(0);
			if (child)
			{
				child.position = this.m_renderer.bounds.center + new Vector3(this.m_windzone_dir.x, this.m_renderer.bounds.size.y * 0.5f, this.m_windzone_dir.z);
			}
		}

		// The effect spawns only when the cooldown is zero and a DecalSet exists; the 2-second
		// cooldown set below limits how often it repeats.
		if (this.m_particle_timer == 0 && DecalSet.s_instance)
		{
			if (flag)
			{
				DecalInfo decalInfo = DecalSet.s_instance.GetDecalInfo(17, eDecalType.DECAL_NORMAL);
				if (decalInfo != null && decalInfo.hit_explosion)
				{
					// Instanced effects are attached under this transform only when it has no
					// child, then raised by half the bounds height; other effects spawn at the
					// bounds centre, facing along the push.
					if (decalInfo.hit_explosion.IsInstanced())
					{
						if (this.m_transform.childCount == 0)
						{
							decalInfo.hit_explosion.OnExplosion(this.m_transform);
							if (this.m_transform.childCount > 0)
							{
								float f = this.m_transform.GetChild(0).position.y + this.m_renderer.bounds.size.y * 0.5f;
								Vector3 position = this.m_transform.GetChild(0).position;
								position.y = f;
								this.m_transform.GetChild(0).position = position;
							}
						}
					}
					else
					{
						decalInfo.hit_explosion.OnExplosion(vector, Quaternion.LookRotation(this.m_windzone_dir.normalized));
					}
					this.m_particle_timer = 2f;
				}
			}
		}
		if (this.m_particle_timer != 0)
		{
			this.m_particle_timer = Mathf.Max(0f, this.m_particle_timer - Time.deltaTime);
		}
	}
}

[Serializable]
public class WindZoneData
{
	/// <summary>
	/// -1 marks a free slot in the manager's pool; any other value is the id given to AddWindZone
	/// and later matched by RemoveWindZone.
	/// </summary>
	public int m_sender;
	
	public Vector3 m_windzone_pos;
	
	public float m_windzone_radius;
	
	public float m_windzone_intensity;
	
	public float m_wind_zone_attack_time;

	public WindZoneData()
	{
		this.m_sender = -1;
		this.m_windzone_pos = Vector3.zero;
	}
}

[Serializable]
public class WindZonesManager : MonoBehaviour
{
	/// <summary>
	/// EvaluateExplosionCurve samples this curve over 0..1 and returns 0 when it is missing.
	/// </summary>
	public AnimationCurve tree_explosion_curve;
	
	public bool use_texture_cutoff;
	
	public string texture_cutoff_param;
	
	public WindZoneMaterialData[] materials_list;
	
	private MaterialPropertyBlock m_material_property_block;
	
	private WindZoneData[] m_wind_zone_data;
	
	private ObjectWindZoneData[] m_object_wind_zone_data;
	
	[NonSerialized]
	public static WindZonesManager s_instance;
	
	[NonSerialized]
	public static bool s_full_wind_enabled;

	public WindZonesManager()
	{
		this.m_wind_zone_data = new WindZoneData[20];
		this.m_object_wind_zone_data = new ObjectWindZoneData[20];
	}

	static WindZonesManager()
	{
		WindZonesManager.s_instance = null;
	}
	
	public static void ClearStaticData()
	{
		WindZonesManager.s_instance = null;
	}

	public virtual void Awake()
	{
		WindZonesManager.s_instance = this;
		for (int i = 0; i < this.m_wind_zone_data.Length; ++i)
		{
			this.m_wind_zone_data[i] = new WindZoneData();
		}
		for (int i = 0; i < this.m_object_wind_zone_data.Length; ++i)
		{
			this.m_object_wind_zone_data[i] = new ObjectWindZoneData();
			this.m_object_wind_zone_data[i].ClearWindZones();
		}
	}
	
	public virtual void Update()
	{
		if (this.m_material_property_block == null)
		{
			this.m_material_property_block = new MaterialPropertyBlock();
		}
		for (int i = 0; i < this.m_object_wind_zone_data.Length; ++i)
		{
			ObjectWindZoneData objectWindZoneData = this.m_object_wind_zone_data[i];
			// A tracked record whose zones were all removed is released here: its property block
			// is cleared and its material is set back.
			if (objectWindZoneData.m_transform && objectWindZoneData.IsFree())
			{
				objectWindZoneData.m_transform = null;
				objectWindZoneData.m_renderer.SetPropertyBlock(null);
				bool flag = false;
				// Objects destroyed under texture cutoff get the destroyed variant of their
				// original material; all others get the original back.
				if (this.use_texture_cutoff && objectWindZoneData.m_destroyed)
				{
					for (int j = 0; j < this.materials_list.Length; ++j)
					{
						if (this.materials_list[j].normal_material == objectWindZoneData.m_shared_material)
						{
							objectWindZoneData.m_renderer.sharedMaterial = this.materials_list[j].destroyed_material;
							flag = true;
							break;
						}
					}
				}
				if (!flag)
				{
					objectWindZoneData.m_renderer.sharedMaterial = objectWindZoneData.m_shared_material;
				}
			}
			if (objectWindZoneData.m_transform)
			{
				objectWindZoneData.UpdateWindZone();
				Vector3 windzone_dir = objectWindZoneData.m_windzone_dir;
				// One property block is reused for every renderer, so it is cleared before each
				// object's values are added.
				this.m_material_property_block.Clear();
				this.m_material_property_block.AddVector("_LanvoraWindZoneDir", new Vector4(windzone_dir.x, windzone_dir.y, windzone_dir.z, 1f));
				if (this.use_texture_cutoff)
				{
					this.m_material_property_block.AddFloat(this.texture_cutoff_param, objectWindZoneData.m_tree_damage);
				}
				objectWindZoneData.m_renderer.SetPropertyBlock(this.m_material_property_block);
			}
		}
	}
	
	public virtual void RemoveWindZone(int _sender)
	{
		for (int i = 0; i < this.m_wind_zone_data.Length; ++i)
		{
			if (this.m_wind_zone_data[i].m_sender == _sender)
			{
				for (int j = 0; j < this.m_object_wind_zone_data.Length; ++j)
				{
					this.m_object_wind_zone_data[j].RemoveWindZone(this.m_wind_zone_data[i]);
				}
				this.m_wind_zone_data[i].m_sender = -1;
				break;
			}
		}
	}
	
	public virtual WindZoneData AddWindZone(int _sender, Vector3 _pos, float _max_radius, float _wind_zone_attack_time)
	{
		WindZoneData windZoneData = null;
		bool flag = false;
		for (int i = 0; i < this.m_wind_zone_data.Length; ++i)
		{
			windZoneData = this.m_wind_zone_data[i];
			if (windZoneData.m_sender == -1)
			{
				// When no collider matching the layer mask is in range, the slot stays free.
				Collider[] array = Physics.OverlapSphere(_pos, _max_radius, 131072);
				if (array.Length > 0)
				{
					windZoneData.m_sender = _sender;
					windZoneData.m_windzone_pos = _pos;
					windZoneData.m_windzone_radius = _max_radius;
					windZoneData.m_windzone_intensity = 0;
					windZoneData.m_wind_zone_attack_time = _wind_zone_attack_time;
				}
				for (int j = 0; j < array.Length; ++j)
				{
					ObjectWindZoneData objectWindZoneData = null;
					// An object already tracked by a record gets the new zone added to that record
					// instead of a second record.
					for (int k = 0; k < this.m_object_wind_zone_data.Length; ++k)
					{
						if (this.m_object_wind_zone_data[k].m_transform == array[j].transform)
						{
							objectWindZoneData = this.m_object_wind_zone_data[k];
							break;
						}
					}
					if (objectWindZoneData == null)
					{
						// Otherwise the first record with no transform or no zones is claimed, and
						// it stores the renderer and its current material; if none qualifies, the
						// collider is skipped.
						for (int k = 0; k < this.m_object_wind_zone_data.Length; ++k)
						{
							if (!this.m_object_wind_zone_data[k].m_transform || this.m_object_wind_zone_data[k].IsFree())
							{
								objectWindZoneData = this.m_object_wind_zone_data[k];
								objectWindZoneData.m_transform = array[j].transform;
								objectWindZoneData.m_renderer = array[j].renderer;
								objectWindZoneData.m_shared_material = objectWindZoneData.m_renderer.sharedMaterial;
								objectWindZoneData.m_destroyed = false;
								break;
							}
						}
					}
					if (objectWindZoneData != null)
					{
						flag = true;
						objectWindZoneData.AddWindZone(windZoneData);
					}
				}
				// The search stops at the first free slot whether or not any collider took the
				// zone.
				break;
			}
		}
		// When no object accepted the zone, its slot is released and null is returned.
		if (!flag)
		{
			if (windZoneData != null && windZoneData.m_sender == _sender)
			{
				windZoneData.m_sender = -1;
			}
			windZoneData = null;
		}
		return windZoneData;
	}
	
	public virtual float EvaluateExplosionCurve(float _time)
	{
		float result = 0;
		if (this.tree_explosion_curve != null)
		{
			result = this.tree_explosion_curve.Evaluate(_time);
		}
		return result;
	}
	
	public virtual bool IsDestroyedMaterial(Material _shared_material)
	{
		for (int i = 0; i < this.materials_list.Length; ++i)
		{
			if (this.materials_list[i].destroyed_material == _shared_material)
			{
				return true;
			}
		}
		return false;
	}
}
