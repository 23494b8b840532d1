// Stand-in for the Sunshine shadow asset's SunshineMath (the asset is not here): the plain geometry of fitting a sphere round a slice of the view frustum and aiming a shadow camera at it along the light.
using System;
using UnityEngine;

public static class SunshineMath
{
	[Serializable]
	public struct BoundingSphere
	{
		public Vector3 origin;
		public float radius;
	}

	// What one shadow camera kept from the last frame, so the fitted size does not flicker.
	[Serializable]
	public struct ShadowCameraTemporalData
	{
		public float radius;
	}

	// The smallest sphere centred on the view axis that holds the frustum slice between nearClip and farClip.
	// radial: farClip is a distance from the eye along each corner ray instead of a depth.
	// The centre's depth is found by bisection where the near and far corners are equally far.
	public static BoundingSphere FrustumBoundingSphereBinarySearch(Camera camera, float nearClip, float farClip, bool radial, float radialPadding, float maxError, int maxSteps)
	{
		Transform t = camera.transform;
		float tan_y = Mathf.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
		float tan_x = tan_y * camera.aspect;
		// a corner at depth d lies sqrt(k) * d off the axis
		float k = tan_x * tan_x + tan_y * tan_y;
		float near_depth = nearClip;
		float far_depth = radial ? farClip / Mathf.Sqrt(1f + k) : farClip;
		if (far_depth < near_depth)
			far_depth = near_depth;

		float lo = near_depth, hi = far_depth;
		for (int step = 0; step < maxSteps && hi - lo > maxError; step++)
		{
			float mid = (lo + hi) * 0.5f;
			if (CornerDistSq(near_depth, mid, k) < CornerDistSq(far_depth, mid, k))
				lo = mid;
			else
				hi = mid;
		}
		float depth = (lo + hi) * 0.5f;
		float r = Mathf.Sqrt(Mathf.Max(CornerDistSq(near_depth, depth, k), CornerDistSq(far_depth, depth, k)));

		BoundingSphere bs;
		bs.origin = t.position + t.forward * depth;
		bs.radius = r + radialPadding;
		return bs;
	}

	static float CornerDistSq(float cornerDepth, float centreDepth, float k)
	{
		float dz = cornerDepth - centreDepth;
		return dz * dz + cornerDepth * cornerDepth * k;
	}

	// Points the orthographic shadow camera along the light at the sphere, sized to hold it; its centre snaps to whole
	// shadow-map texels, and a shrink of under one texel keeps last frame's size so shadows do not shimmer.
	public static void SetupShadowCamera(Light light, Camera shadowCamera, Camera eyeCamera, float nearClip, float farClip, float paddingZ, float paddingRadius, int resolution, ref BoundingSphere bounds, ref ShadowCameraTemporalData temporalData)
	{
		Quaternion rotation = light.transform.rotation;
		Vector3 dir = light.transform.forward;
		float radius = bounds.radius + paddingRadius;
		int res = Mathf.Max(resolution, 1);
		if (radius <= temporalData.radius && temporalData.radius - radius < 2f * temporalData.radius / res)
			radius = temporalData.radius;
		float texel = 2f * radius / res;

		Vector3 local = Quaternion.Inverse(rotation) * bounds.origin;
		if (texel > 0f)
		{
			local.x = Mathf.Round(local.x / texel) * texel;
			local.y = Mathf.Round(local.y / texel) * texel;
		}
		Vector3 origin = rotation * local;

		float back = nearClip + paddingZ + radius;
		shadowCamera.orthographic = true;
		shadowCamera.orthographicSize = radius;
		shadowCamera.aspect = 1f;
		shadowCamera.nearClipPlane = nearClip;
		shadowCamera.farClipPlane = Mathf.Max(farClip, back + radius);
		shadowCamera.transform.rotation = rotation;
		shadowCamera.transform.position = origin - dir * back;

		temporalData.radius = radius;
	}
}
