/*
 * A vehicle player that follows a path while speeding up to a cap. On each in-game frame with no
 * nextPlayer, it faces along the path, steers the front wheels by the change in yaw, spins the
 * wheels by the step taken and moves to the position path.walk returns. Outside the inGame state
 * it defers to the base UpdateFrame.
 */
using UnityEngine;

public class SlideVehiclePlayer : VehiclePlayer
{
    protected float magnitude = 0;
    float prev_angle = 0;

    public override void init()
    {
        Debug.Log("VehiclePlayer.init()");
        this.mFr = this.gameObject.transform.Find("wheel_fr").gameObject;
        this.mFl = this.gameObject.transform.Find("wheel_fl").gameObject;
        base.loadAvatar(this.name);
        // VehiclePlayer's loadAvatar sets speed to 40 first and this line then sets it to 0.4.
        this.speed = 0.4f;
    }

    public override void deactivatePlayer(Player nextPlayer)
    {
        this.currentWeapon.gameObject.SetActive(false);
        base.deactivatePlayer(nextPlayer);
    }

    public override void loadAvatar(string name)
    {
        Debug.Log("LoadPlayerAvatar(Prefabs/Players/Vehicle/" + name + ")");
        this.mFr = this.gameObject.transform.Find("wheel_fr").gameObject;
        this.mFl = this.gameObject.transform.Find("wheel_fl").gameObject;
        base.loadAvatar(name);
        // Only this override caps speed at 0.3; init calls base.loadAvatar directly, so it keeps
        // 0.4.
        this.speed = 0.3f;
    }

    public override Player UpdateFrame()
    {
        if (InGameGuiHandler.getGameState() != InGameGuiHandler.GameState.inGame)
            return base.UpdateFrame();

        if (nextPlayer == null)
        {
            Vector3 dir = path.getDirection();
            float dx =  0 - dir.x;
            float dz =  0 + dir.z;
            // Example: a direction of (0,0,1) gives atan2(1,0) = 90, minus 90 = yaw 0, facing +z;
            // a direction of (1,0,0) gives 180 - 90 = 90, facing +x.
            float yaw = Mathf.Atan2(dz, dx) * Mathf.Rad2Deg - 90;
            this.gameObject.transform.localEulerAngles = new Vector3(0f, yaw, 0f);
            // Speed grows by 0.005 per frame and is clamped below, so with speed 0.4 the vehicle
            // reaches full speed after 80 frames.
            magnitude += 0.005f;
            // Adds the yaw change since the last frame: from 0 to 5, turn rises by 5, then is
            // clamped to the range -10 to 10.
            turn -= (prev_angle - yaw);
            if (turn > 10) turn = 10;
            if (turn < -10) turn = -10;
            mFl.transform.localEulerAngles = new Vector3(0f, turn, 0f);
            mFr.transform.localEulerAngles = mFl.transform.localEulerAngles;
            prev_angle = yaw;

            if (magnitude > speed)
                magnitude = speed;
            if (magnitude < 0)
                magnitude = 0;
            float step;
            // The step output turns each wheel by step * 10 degrees about its local x axis.
            Vector3 pos = path.walk(magnitude, out step);
            foreach (GameObject wheel in wheels)
            {
                wheel.transform.Rotate(new Vector3(step * 10, 0, 0));
            }
            // A zero vector from walk is treated as no move.
            if (pos != Vector3.zero)
            {
                this.gameObject.transform.position = pos;
            }
        }
        return UpdateFrameFromBase();
    }
}
