/*
 * Runs a flame special weapon by turning particle emitters on for a timed attack, then stopping
 * their emission. Two seconds later, it hides its extra game objects. InitWeapon hides and clears
 * the emitters. ActivateWeapon turns them on and shows the objects. When m_attack_time is nonzero,
 * it also starts ActivateWeaponTimed. While cannons are disabled, that coroutine swaps the main
 * weapon for side weapon 2 and restores it when time runs out.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang;

[Serializable]
public class PlayerSpecialWeaponFlamethrower : PlayerSpecialWeapon
{
	public ParticleEmitter[] flame_particle_emitters;
	public GameObject[]     special_weapon_gos;

	public override void  InitWeapon()
	{
		base.InitWeapon();
		for (int i = 0;i < flame_particle_emitters.Length;++i) {
			flame_particle_emitters[i].gameObject.active = false;
			flame_particle_emitters[i].ClearParticles();
		}
	}

	public override void  ActivateWeapon()
	{
		// With no emitters the weapon never activates, so the base weapon state is left unchanged.
		if (flame_particle_emitters.Length == 0) return;
		base.ActivateWeapon();
		for (int i = 0;i < flame_particle_emitters.Length;++i) {
			if (!flame_particle_emitters[i].gameObject.active)
				flame_particle_emitters[i].gameObject.active = true;
			flame_particle_emitters[i].emit = true;
		}
		for (int i = 0;i < special_weapon_gos.Length;++i)
			if (special_weapon_gos[i])
				special_weapon_gos[i].SetActive(true);
		if (m_attack_time != 0)
			StartCoroutine(ActivateWeaponTimed());
	}
	
	public override IEnumerator  ActivateWeaponTimed()
	{
		if (!cannons_enabled) {
			player_controller.s_instance.GetActivePlaneModel().DeactivateMainWeapon();
			player_controller.s_instance.GetActivePlaneModel().ActivateSideWeapon2(true);
		}
		yield return new WaitForSeconds(m_attack_time);
		base.DeactivateWeapon();
		// Only emission stops here and the emitter objects stay active, so particles already in
		// flight can finish.
		DeactivateWeaponParticles();
		if (!cannons_enabled)
			player_controller.s_instance.GetActivePlaneModel().ActivateMainWeapon();
		player_controller.s_instance.UpdateSpecialWeaponTextures();

		yield return new WaitForSeconds(2);
		// After the two-second wait, objects are hidden only if the weapon was not reactivated
		// meanwhile, so a new activation keeps its objects.
		if (!IsWeaponActive())
			DeactivateWeaponGameObjects();
	}

	public override void  DeactivateWeaponParticles()
	{
		for (int i = 0;i < flame_particle_emitters.Length;++i)
			flame_particle_emitters[i].emit = false;	
	}

	public override void  DeactivateWeaponGameObjects()
	{
		for (int i = 0;i < special_weapon_gos.Length;++i)
			if (special_weapon_gos[i])
				special_weapon_gos[i].SetActive(false);
	}
	
	/// <summary>
	/// Unlike the timed path, this cuts particles and objects off at once.
	/// </summary>
	public override void  DeactivateWeapon()
	{
		base.DeactivateWeapon();
		DeactivateWeaponParticles();
		DeactivateWeaponGameObjects();
	}
}
