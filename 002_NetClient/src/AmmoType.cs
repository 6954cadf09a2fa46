/// <summary>
/// Kind of bullet; BulletObjectManager keeps a free list per value.
/// </summary>
public enum AmmoType
{
	BulletNormal = 0,
	BulletFollow = 1,
	BulletFastBullet = 2,
	BulletCurveThrow = 3,
	Boomerang = 4,
	BulletWaveFollow = 5,
	BulletLaser = 6,
	BulletTransmit = 7,
	BulletTransmitLaser = 8,
	BulletFixedTrajectory = 9,
	BulletMutil = 10,
	AirTillery = 11,
}
