/*
 * Switches a building's renderer to an upgrade material and drives its shader progress from the
 * building's remaining upgrade time. StartUpgrade must run first: it stores the data, sets the
 * material and the mesh height bounds, and writes the first progress value. LateUpdate then
 * refreshes progress each frame until StopUpgrade restores the normal material.
 */
using UnityEngine;
using System;

public class UpgradeController : MonoBehaviour 
{
    public Material NormalMaterial;
    public Material UpgradeMaterial;

    private float timer = 0.0f;
    private float interval = 0.1f;

    private bool isUpgrading = false;
    private BuildingData bData;

    [Range(0f, 1f)]
    public float upgradeProgress;

    public void StartUpgrade(BuildingData _bData)
    {
        bData = _bData;
        isUpgrading = true;
        timer = 0f;

        renderer.material = UpgradeMaterial;
        renderer.material.SetFloat("_MeshBoundsYmin", renderer.bounds.min.y);
        renderer.material.SetFloat("_MeshBoundsYmax", renderer.bounds.max.y);
        // Progress is the elapsed share of the total time. Example: total 100 and remaining 25
        // give 0.75.
        upgradeProgress = (float)(bData.upGradeTotalTime - bData.upGradeRemainTime.Value) / bData.upGradeTotalTime;
        renderer.material.SetFloat("_Progress", upgradeProgress);
    }

    public void StopUpgrade()
    {
        bData = null;
        isUpgrading = false;

        renderer.material = NormalMaterial;
    }

    private void LateUpdate()
    {
        if (!isUpgrading)
            return;

            // Once the remaining time reaches zero, progress stops updating and keeps its last
            // value.
            if (bData != null && bData.upGradeRemainTime.Value > 0)
            {
                upgradeProgress = (float)(bData.upGradeTotalTime - bData.upGradeRemainTime.Value) / bData.upGradeTotalTime;
                renderer.material.SetFloat("_Progress", upgradeProgress);
            }
	}
}
