/*
 * Spawns and drives the other player's side of a match as a scene copy. Init clones the
 * MainContainer, ContainerTarget and Player objects found by name. It dresses the player and a
 * template ball from the opponent's entries in multiPlayer.CurrentGame, then poses them with
 * Intro(true). ResetGame reparents the player and calls ResetBall, which places the container
 * around containerTarget from ballAngle and ballDistance and puts a fresh copy of the template
 * ball in the hand. ShootAnim, run as a coroutine, plays the throw and then launches that ball at
 * ballTarget. Init must run first, and multiPlayer must be assigned before it, since every other
 * method uses the objects Init finds.
 */
using UnityEngine;
using System.Collections;

public class Contender : MonoBehaviour {

    /// <summary>
    /// Read only in Init, for playerNo and CurrentGame.
    /// </summary>
    [HideInInspector] public MultiPlayer multiPlayer;

    GameObject mainContainer;
    GameObject player, tmpBall;

    Transform containerTarget;
    Transform ballStart;
    Transform ballTarget;

    GameObject playerMesh;
    GameObject container;
    GameObject ball;

    [HideInInspector] public int score;
    [HideInInspector] public int fireMode;
    [HideInInspector] public int level=0;
    [HideInInspector] public float levelCounter=0;
    [HideInInspector] public float ballAngle;
    [HideInInspector] public float ballDistance;

    GameObject tmpChild;

    public void Init() {

        // BallTarget and Container are looked up on the clone, so later moves affect this
        // Contender's own copy and not the scene template.
        mainContainer = Instantiate(GameObject.Find("MainContainer")) as GameObject;
        ballTarget = mainContainer.transform.Find("BallTarget");
        container = mainContainer.transform.Find("Container").gameObject;

        GameObject containerTargetClone = Instantiate(GameObject.Find("ContainerTarget")) as GameObject;
        containerTarget = containerTargetClone.transform;

        // The Yildirim object under CamTarget is switched off on the clone only.
        GameObject yildirim = container.transform.FindChild("CamTarget").transform.FindChild("Yildirim").gameObject;
        yildirim.active = false;

        // Each Find below walks one bone deeper to reach BallStart in the palm; a missing name
        // makes the following .gameObject throw a NullReferenceException.
        player = Instantiate(GameObject.Find("Player")) as GameObject;
        playerMesh=player.transform.Find("Base HumanPelvis").gameObject;
        tmpChild=playerMesh.transform.Find("Base HumanSpine1").gameObject;
        tmpChild=tmpChild.transform.Find("Base HumanSpine2").gameObject;
        tmpChild=tmpChild.transform.Find("Base HumanSpine3").gameObject;
        tmpChild=tmpChild.transform.Find("Base HumanRibcage").gameObject;
        tmpChild=tmpChild.transform.Find("Base HumanRCollarbone").gameObject;
        tmpChild=tmpChild.transform.Find("Base HumanRUpperarm").gameObject;
        tmpChild=tmpChild.transform.Find("Base HumanRForearm").gameObject;
        tmpChild=tmpChild.transform.Find("Base HumanRPalm").gameObject;
        tmpChild=tmpChild.transform.Find("BallDummy").gameObject;
        ballStart=tmpChild.transform.Find("BallStart");
        // tmpBall serves as the template: it is put on layer ContBall, textured, detached and
        // parked at z -20, and the balls that get used are copies made by Instantiate.
        tmpBall=ballStart.transform.Find("TmpBall").gameObject;
        tmpBall.layer=LayerMask.NameToLayer("ContBall");

        int playerNo=0;
        int formaNo=0;
        int ballNo=0;
        // Player 1 reads player2's choices and player 2 reads player1's, so the contender shows
        // the other side. Any other playerNo leaves all three indices at 0. int.Parse throws a
        // FormatException on non-numeric data.
        if (multiPlayer.playerNo == 1) {
            formaNo = int.Parse(multiPlayer.CurrentGame.player2["forma"].ToString());
            playerNo = int.Parse(multiPlayer.CurrentGame.player2["player"].ToString());
            ballNo = int.Parse(multiPlayer.CurrentGame.player2["ball"].ToString());
        } else if (multiPlayer.playerNo == 2) {
            formaNo = int.Parse(multiPlayer.CurrentGame.player1["forma"].ToString());
            playerNo = int.Parse(multiPlayer.CurrentGame.player1["player"].ToString());
            ballNo = int.Parse(multiPlayer.CurrentGame.player1["ball"].ToString());
        }

        // An index past the last entry falls back to 0; for example, with 20 entries in storeBall,
        // ballNo 25 becomes 0.
        if (formaNo > Setting.storeForma.Length-1) formaNo = 0;
        if (playerNo > Setting.storePlayer.Length-1) playerNo = 0;
        if (ballNo > Setting.storeBall.Length-1) ballNo = 0;

        //begin dress
        SkinnedMeshRenderer playerSkin = playerMesh.GetComponents<SkinnedMeshRenderer>()[0];
        // Material slot 1 takes the player texture and slot 0 takes the forma texture.
        playerSkin.renderer.materials[1].SetTexture("_MainTex", Resources.Load(Setting.storePlayer[playerNo].texture) as Texture);
        playerSkin.renderer.materials[0].SetTexture("_MainTex", Resources.Load(Setting.storeForma[formaNo].texture) as Texture);
        tmpBall.renderer.material.SetTexture("_MainTex", Resources.Load(Setting.storeBall[ballNo].texture) as Texture);
        tmpBall.transform.parent=null;
        tmpBall.transform.position=new Vector3(0,0,-20f);
        //end dress

        //begin effect
        if (ballNo == 19) {
            tmpBall.GetComponent<Effects>().ChangeEffect(BallEffects.Electric);
        } else if (ballNo == 18) {
            tmpBall.GetComponent<Effects>().ChangeEffect(BallEffects.Fire);
        } else if (ballNo == 17 || ballNo == 16) {
            tmpBall.GetComponent<Effects>().ChangeEffect(BallEffects.Stars);
        } else if (ballNo == 15) {
            tmpBall.GetComponent<Effects>().ChangeEffect(BallEffects.Trail5);
            tmpBall.GetComponent<BallScript>().magnetic=true;
        } else if (ballNo == 14) {
            tmpBall.GetComponent<Effects>().ChangeEffect(BallEffects.Trail4);
            tmpBall.GetComponent<BallScript>().magnetic=true;
        } else if (ballNo == 13) {
            tmpBall.GetComponent<Effects>().ChangeEffect(BallEffects.Trail3);
            tmpBall.GetComponent<BallScript>().magnetic=true;
        } else if (ballNo == 12) {
            tmpBall.GetComponent<Effects>().ChangeEffect(BallEffects.Trail2);
            tmpBall.GetComponent<BallScript>().magnetic=true;
        } else if (ballNo == 11) {
            tmpBall.GetComponent<Effects>().ChangeEffect(BallEffects.Trail1);
            tmpBall.GetComponent<BallScript>().magnetic=true;
        } else if (ballNo == 10) {
            tmpBall.GetComponent<Effects>().ChangeEffect(BallEffects.Trail0);
            tmpBall.GetComponent<BallScript>().magnetic=true;
        } else
            tmpBall.GetComponent<Effects>().ChangeEffect(BallEffects.None);
        //end effect

        Intro(true);

    }

    /// <summary>
    /// A true state frees the player into a fixed world pose and makes sure a ball sits in the
    /// hand. A false state parents the player into container at a fixed local offset and removes
    /// the ball.
    /// </summary>
    public void Intro(bool state) {
        if (state) {

            player.transform.parent = null;
            player.transform.position = new Vector3(0.35f, 0f, 2.5f);
            player.transform.eulerAngles = new Vector3(0f, 120f, 0f);
            player.animation.Play("multi_vs_2");


            // A ball is spawned only when there is none or the current one has been launched,
            // since Shoot clears its parent; repeated calls do not stack balls in the hand.
            if (ball == null || ball.transform.parent != ballStart.transform){
                ball = Instantiate(tmpBall, ballStart.transform.position, Quaternion.identity) as GameObject;
                ball.transform.parent = ballStart.transform;
                ball.name = "Ball";
            }

        }else {
            player.transform.parent = container.transform;
            player.transform.localPosition = new Vector3(0, -1.9f, -0.7f);
            player.transform.localRotation = Quaternion.identity;
            player.animation.Play("ball_idle");

            // Whatever ball is referenced is destroyed here, whether it is held or in flight.
            if (ball != null)
                Destroy(ball.gameObject);
        }
    }

    public void ResetGame() {
        // Intro(false) runs first and destroys the current ball, so ResetBall always spawns a
        // fresh one.
        Intro(false);
        ResetBall();
    }

    public void ResetBall() {
        if (!Setting.gameEnded) {

            // For example, with ballAngle 90 and ballDistance 6, mainContainer sits 6 units from
            // containerTarget along its forward axis turned 90 degrees about world up, and then
            // faces the target.
            Quaternion rot = Quaternion.AngleAxis(ballAngle, Vector3.up);
            Vector3 dir = rot * (containerTarget.forward * ballDistance);

            mainContainer.transform.position = containerTarget.position + dir;
            mainContainer.transform.LookAt(containerTarget);
            container.transform.localEulerAngles = Vector3.zero;
            // The target snaps back to containerTarget's x and z at its own height. Shoot adds
            // offsets to its local position, so without this reset the offsets would pile up over
            // shots.
            ballTarget.position = new Vector3(containerTarget.position.x, ballTarget.position.y, containerTarget.position.z);

            // Only a held ball is destroyed; a launched ball, whose parent is null, stays in the
            // scene.
            if (ball != null && ball.transform.parent == ballStart.transform)
                Destroy(ball.gameObject);

            ball = Instantiate(tmpBall, ballStart.transform.position, Quaternion.identity) as GameObject;
            ball.transform.parent = ballStart.transform;
            ball.name = "Ball";

            // Kinematic with frozen rotation, the ball rides the hand until Shoot. It then turns
            // to face ballTarget.
            ball.rigidbody.isKinematic = true;
            ball.rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
            ball.transform.localEulerAngles = Vector3.zero;
            ball.rigidbody.transform.rotation = Quaternion.identity;
            ball.rigidbody.transform.position = ballStart.position;
            ball.rigidbody.transform.LookAt(ballTarget.transform);

            player.animation.Play("ball_idle");
        }
    }

    /// <summary>
    /// Must be started with StartCoroutine. The ball leaves 0.5 s after the shoot animation starts,
    /// and gameEnded is checked only after that wait.
    /// </summary>
    public  IEnumerator ShootAnim(float size, float direction) {
        player.animation.Play("ball_shoot");
        yield return new WaitForSeconds(.5f);
        Shoot(size,direction);
    }

    void Shoot(float size, float direction) {

        if (!Setting.gameEnded) {
            // With size 1 the depth stays the same, and size 2 pushes the target one unit further
            // along local z. A direction of 1.5 shifts it one unit along x.
            float targetZ = ballTarget.localPosition.z + (size-1);
            float targetX = ballTarget.localPosition.x + (direction / 1.5f);
            ballTarget.localPosition = new Vector3(targetX, ballTarget.localPosition.y, targetZ);

            Vector3 flatBallStart = new Vector3(ballStart.position.x, 0, ballStart.position.z);
            // x and z are zeroed, so dist is just the height difference between target and start.
            float dist=Vector3.Distance(new Vector3(0, ballTarget.transform.position.y, 0), new Vector3(0, ballStart.position.y, 0));

            // Flight time grows linearly with distance: ballDistance 2 gives 0.8 s and 8 gives 1.2
            // s.
            float flightTime = 0.8f + (((ballDistance - 2) / 6) * 0.4f);
            // Height gravity takes back over the flight. With g 9.81 and 0.8 s that is about 3.14.
            float fallHeight = 0.5f * -Physics.gravity.y * flightTime * flightTime;
            // Clearing the parent marks the ball as launched; Intro and ResetBall test the parent
            // to tell a held ball from a flying one.
            ball.transform.parent = null;
            ball.rigidbody.isKinematic = false;
            // The start is flattened to y 0, so horizontal speed covers the gap in flightTime.
            // Vertically the ball ends dist higher once gravity removes fallHeight.
            ball.rigidbody.AddForce((new Vector3(ballTarget.transform.position.x, dist + fallHeight, ballTarget.transform.position.z) - flatBallStart)/flightTime, ForceMode.VelocityChange);

            // The backspin is set and the constraints are then cleared, so the ball can rotate
            // freely in flight.
            ball.rigidbody.angularVelocity=new Vector3(-50,0,0);
            ball.rigidbody.constraints = RigidbodyConstraints.None;
        }
    }
    

    /// <summary>
    /// Destroying the clone also removes its children, including the player whenever Intro(false)
    /// has parented it into container.
    /// </summary>
    public void GameOver() {
        if (mainContainer != null)
            Destroy(mainContainer.gameObject);
    }
}
