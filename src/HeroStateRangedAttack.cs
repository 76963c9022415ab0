/*
 * Runs a hero's ranged attack. It restarts the firing-run animation, keeps the model turned toward
 * the target on the ground plane, fires once at 0.25 units of state time and returns to the
 * snake-head or snake-part state at 0.5. Pickups, grabs and enemy hits still apply meanwhile.
 */
using UnityEngine;

public class HeroStateRangedAttack : HeroStateBase
{
    public new const string name = "RangedAttack";
    private const float SHOT_TIME = 0.25f;

    private bool shoot;

    public HeroStateRangedAttack(Hero hero)
    {
        this.hero = hero;
    }

    public override void OnEnter()
    {
        // Animation.Stop rewinds the clip, so the crossfade starts it from its beginning.
        hero.cachedAnimation.Stop("RunWithGunFire");
        hero.cachedAnimation["RunWithGunFire"].speed = hero.statesAnimInfo.movementAnimationSpeed;
        hero.cachedAnimation.CrossFade("RunWithGunFire", 0.25f);
        hero.lastAttackTime = Time.time;
        shoot = false;
    }

    public override void OnUpdate()
    {
        // Without a target no shot is fired, but the state still ends at 0.5.
        if(hero.target != null){
            Vector3 direction = hero.target.cachedTransform.position - hero.modelTransform.position;

            direction.y = 0;
            hero.modelTransform.rotation = Quaternion.LookRotation(direction);
            // Copying the model's yaw into value and target stops the interpolator from pulling
            // the model back.
            hero.modelYRotation.value = hero.modelYRotation.targetValue = hero.modelTransform.localEulerAngles.y;

            if (time >= SHOT_TIME && !shoot)
            {
                Shoot();
            }
        }

        if (time >= 0.5f)
        {
            hero.cachedFSM.SetState(hero == GameManager.snake.head ? "SnakeHead" : "SnakePart", true);
        }
    }

    public override void OnExit()
    {
        hero.modelYRotation.targetValue = 0;
        hero.ReleaseTarget();
    }

    public override void OnTriggerEnter(Collider collider) {

        hero.GrabCandy(collider);
        hero.GrabTreasure(collider);
        hero.GrabZzz(collider);
        hero.GrabBuff(collider);
    }

    public override void OnCollisionEnter(Collision collision) {

        hero.TakeEnemyHits(collision);
        hero.GrabHero(collision);
        hero.GrabButterfly(collision);
    }

    private void Shoot()
    {
        // hero.weapon must be a RangedWeapon. It is aimed flat at the target for the shot, then
        // its local rotation is reset.
        Vector3 direction = hero.target.cachedTransform.position - hero.weapon.cachedTransform.position;

        direction.y = 0;
        hero.weapon.cachedTransform.rotation = Quaternion.LookRotation(direction);
        ((RangedWeapon)hero.weapon).Shoot(hero.target.cachedCollider.bounds.center);
        hero.weapon.cachedTransform.localRotation = Quaternion.identity;

        AudioManager.PlaySFXAtPoint("G-6_RangeAttackB", hero.cachedTransform.position);

        shoot = true;
    }
}
