/*
 * Gives scene objects simple 2D motion. MotionUpdate, which subclasses call each frame, moves the
 * object by its speeds and applies gravity. OnCollisionStay bounces it off box and circle
 * boundaries and trades speed with other MoveObject instances, then calls ChildOnCollisionStay so
 * subclasses can react with the updated speeds.
 */
using UnityEngine;

public class MoveObject : MonoBehaviour
{

    /// <summary>
    /// Speeds are in local units per second; mGravity is taken off mVSpeed each second.
    /// </summary>
    public float mHSpeed;
    public float mVSpeed;
    public float mGravity;
    /// <summary>
    /// When false, MotionUpdate leaves the object where it is.
    /// </summary>
    public bool mIsMotion = true;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void MotionUpdate()
    {
        if (mIsMotion)
        {
            // Position moves first, then gravity lowers the vertical speed; with mGravity 50,
            // mVSpeed drops by 50 per second.
            transform.localPosition = transform.localPosition +
            new Vector3(mHSpeed * Time.deltaTime, mVSpeed * Time.deltaTime, 0);
            mVSpeed -= mGravity * Time.deltaTime;

            // An object beyond half the AutoScale width or height is put back at the origin.
            if (Mathf.Abs(transform.localPosition.x) > AutoScale.mAutoWidth / 2 || Mathf.Abs(transform.localPosition.y) > AutoScale.mAutoHeight / 2)
            {
                transform.localPosition = Vector3.zero;
            }

        }
        
        
    }

    void OnCollisionStay(Collision collisionInfo)
    {
        //判断碰撞的是否是边界。
        if (collisionInfo.gameObject.name == "Collider")
        {
            //横向大于纵向则为左右碰撞
            Vector3 size = collisionInfo.gameObject.GetComponent<BoxCollider>().size;
            // Compares the box's width/height ratio with the offset ratio |dx|/|dy|. For a 10×100
            // box and an offset of 20 by 50, 0.1 < 0.4, so it counts as a side hit and the
            // horizontal speed is changed. A nonzero dx with zero dy gives an infinite ratio,
            // which also counts as a side hit.
            if (size.x / size.y < Mathf.Abs(collisionInfo.gameObject.transform.localPosition.x - transform.localPosition.x) / Mathf.Abs(collisionInfo.gameObject.transform.localPosition.y - transform.localPosition.y))
            {
                //判断碰撞边界
                if (transform.localPosition.x > collisionInfo.gameObject.transform.localPosition.x)
                {
                    // The speed is pointed away from the boundary and shrinks by 1% on every frame
                    // of contact.
                    mHSpeed = Mathf.Abs(mHSpeed) * .99f;
                }
                else
                {
                    mHSpeed = -Mathf.Abs(mHSpeed) * .99f;
                }
            }
            else
            {
                //判断碰撞边界
                if (transform.localPosition.y > collisionInfo.gameObject.transform.localPosition.y)
                {
                    mVSpeed = Mathf.Abs(mVSpeed) * .99f;
                }
                else
                {
                    mVSpeed = -Mathf.Abs(mVSpeed) * .99f;
                }
            }

        }
        else if(collisionInfo.gameObject.name == "Collider_Circle")
        {
            // Circle boundaries use world positions and point both speeds away from the circle's
            // center.
            GameObject circle = collisionInfo.gameObject;
                //判断碰撞边界
            if (transform.position.x > circle.transform.position.x)
            {
                mHSpeed = Mathf.Abs(mHSpeed) * .99f;
            }
            else
            {
                mHSpeed = -Mathf.Abs(mHSpeed) * .99f;
            }

                //判断碰撞边界
            if (transform.position.y > circle.transform.position.y)
            {
                mVSpeed = Mathf.Abs(mVSpeed) * .99f;
            }
            else
            {
                mVSpeed = -Mathf.Abs(mVSpeed) * .99f;
            }
         
        }

        MoveObject compareObj = collisionInfo.gameObject.GetComponent<MoveObject>();
        if (compareObj)
        {
            // This object's share of the combined speed is the other's scale over both scales.
            // Scales 1 and 0.5 give 0.5/1.5 = 1/3, so speeds 90 and 60 leave this object 50 along
            // the dominant axis, pointing away from the other object.
            float parSpeed = compareObj.transform.localScale.x / (transform.localScale.x + compareObj.transform.localScale.x);
            if (Mathf.Abs(transform.localPosition.x - compareObj.transform.localPosition.x) > Mathf.Abs(transform.localPosition.y - compareObj.transform.localPosition.y))
            {
                float speedFinal = (Mathf.Abs(mHSpeed) + Mathf.Abs(compareObj.mHSpeed)) * parSpeed;
                
                if (transform.localPosition.x > compareObj.transform.localPosition.x)
                {
                    mHSpeed = speedFinal;
                }
                else
                {
                    mHSpeed = -speedFinal;
                }
                
            }
            else
            {
                float speedFinal = (Mathf.Abs(mVSpeed) + Mathf.Abs(compareObj.mVSpeed)) * parSpeed;
                if (transform.localPosition.y > compareObj.transform.localPosition.y)
                {
                    mVSpeed = speedFinal;
                }
                else
                {
                    mVSpeed = -speedFinal;
                }
            }

        }

        // Reached after every kind of contact, once any bounce has updated the speeds.
        ChildOnCollisionStay(collisionInfo);

    }

    //virtual method
    public virtual void ChildUpdate()
    {

    }

    /// <summary>
    /// Hook for subclasses; empty by default.
    /// </summary>
    public virtual void ChildOnCollisionStay(Collision collisionInfo)
    {

    }


}
