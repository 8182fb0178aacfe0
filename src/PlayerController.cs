/*
 * Moves the player tile by tile in answer to OnPlayerMoved messages. Move turns a swipe into a
 * direction, and Jump hops one tile that way and restarts itself on landing. The chain ends when a
 * wall stops it, or when missing ground makes the player fall. Move, Jump and the Lock, Stop and
 * Respawn helpers share isMoving and currentDirection, and these decide whether a new Jump may
 * start. StickyPlatform calls Stop and Teleport calls Translate; both cancel running coroutines
 * and tweens first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class PlayerController : MonoBehaviour {
    /// <summary>
    /// TileX is the step along world X, and TileY is the step along world Z.
    /// </summary>
    [SerializeField] private float TileX = 1.0f;
    [SerializeField] private float TileY = 1.0f;
    
    [SerializeField] private float RotationTime = 0.05f;
    [SerializeField] private float JumpTime = 0.05f;
    [SerializeField] private float JumpHight = 1f;
    [SerializeField] private LayerMask WhatIsWalls;
    [SerializeField] private LayerMask WhatIsGround;
        
    /// <summary>
    /// While true, Move cannot start a Jump. Lock keeps it true until Respawn or Stop clears it.
    /// </summary>
    private bool isMoving = false;
    private bool isDead = false;
    private Side currentDirection = Side.None;

    [SerializeField] private Transform raycaster;
    [SerializeField] private ParticleSystem dieParticle;
    [SerializeField] private PlayerSounds playerSounds;
    [SerializeField] private UnityEvent onStep;
    
    private Vector3 startPos;
    private Vector3 startRot;
    private Sequence movement;

    private void Awake() {
        Messenger.RegisterAll(this);
        startPos = transform.position;
        startRot = transform.eulerAngles;
    }

    private void Start() {
        DOTween.Sequence().Append(transform.DOBlendableScaleBy(new Vector3(0.05f, -0.1f, 0.05f), 0.75f).SetEase(Ease.InOutSine))
            .Append(transform.DOBlendableScaleBy(new Vector3(-0.05f, 0.1f, -0.05f), 0.75f).SetEase(Ease.InOutSine)).SetLoops(-1);
        // Replaces the prefab reference with a child copy, so later Step, Fall and Die calls go to
        // that copy.
        playerSounds = Instantiate(playerSounds, transform);
    }

    private void Update() {
        

    }
    
    [Messenger.Handler(Events.OnPlayerMoved)]
    public void Move(Side side) {
        if(isDead) return;
            
        // From None any side is taken. Otherwise only the exact reverse changes the direction: Up
        // then Left stays Up, while Up then Down becomes Down.
        Side lastDirection = currentDirection;
        
        if(currentDirection == Side.None) {
            currentDirection = side;
        }
        else {
            if(currentDirection == Side.Down && side == Side.Up) {
                currentDirection = Side.Up;
            }
            if(currentDirection == Side.Up && side == Side.Down) {
                currentDirection = Side.Down;
            }
            if(currentDirection == Side.Right && side == Side.Left) {
                currentDirection = Side.Left;
            }
            if(currentDirection == Side.Left && side == Side.Right) {
                currentDirection = Side.Right;
            }
        }

        // A reverse swipe during a hop only changes currentDirection, and the Jump started on
        // landing reads it.
        if(lastDirection != currentDirection && !isMoving) {
            StartCoroutine("Jump");
        }
        
    }
    
    IEnumerator Jump() {
        if(isDead) yield break;
            
        float x;
        float y;
        float angleY;

        // Up and Down move along Z, and the angle faces the move, e.g. Right gives x = TileX and
        // 90 degrees.
        switch(currentDirection) {
            case Side.Left:
                angleY = 270;
                x = -TileX;
                y = 0;
                break;
            case Side.Up:
                angleY = 0;
                x = 0;
                y = TileY;
                break;
            case Side.Right:
                angleY = 90;
                x = TileX;
                y = 0;
                break;
            case Side.Down:
                angleY = 180;
                x = 0;
                y = -TileY;
                break;
            case Side.None:
                // Reached when Translate or a landing finds the direction cleared; releasing
                // isMoving lets Move start again.
                isMoving = false;
                yield break;

            default:
                throw new Exception("Bad side");
        }

        Vector3 destination = transform.position + new Vector3(x, 0, y);
        // The wall probe goes only half a tile from the raycaster, so it checks the boundary
        // between tiles.
        Vector3 rayDestination = raycaster.position + new Vector3(x, 0, y) / 2f;
        
        // The ground probe and the jump target both sit at y = 0, whatever the player's height.
        destination.y = 0;
        
        bool hitWall = Physics.OverlapBox(rayDestination, Vector3.one * 0.25f, Quaternion.identity, WhatIsWalls).Length > 0;
        bool hitGround = Physics.OverlapBox(destination, Vector3.one * 0.1f, Quaternion.identity, WhatIsGround).Length > 0;
             
        transform.DORotate(new Vector3(0, angleY, 0), RotationTime);
        
        // A wall ahead always cancels the hop with a squash in place. With no wall, ground makes
        // the player hop and chain, and no ground makes the player hop off and fall.
        if(hitGround) {
            if(hitWall) {
                
                currentDirection = Side.None;
                isMoving = false;
                // Scale goes down 0.2 and back up 0.2, so it ends where it began. With JumpTime
                // 0.05 this takes 0.0125 s down and about 0.0167 s up.
                DOTween.Sequence().Append(transform.DOBlendableScaleBy(new Vector3(0, -0.2f, 0), JumpTime / 4).SetEase(Ease.OutSine))
                          .Append(transform.DOBlendableScaleBy(new Vector3(0, 0.2f, 0), JumpTime / 3).SetEase(Ease.InSine));
            
                yield break;
            }
            
            // Set before the crouch so a reverse swipe during it cannot start a second Jump.
            isMoving = true;
            // Stored so that Stop and Translate can kill it mid-hop, along with its chained
            // restart of Jump. The stretch back is joined to the jump arc, so both play at the
            // same time.
            movement = DOTween.Sequence()
            .Append(transform.DOBlendableScaleBy(new Vector3(0, -0.2f, 0), JumpTime / 5).SetEase(Ease.OutSine))
            .AppendCallback(() => {
                isMoving = true;
            })
                    
            .Append(transform.DOJump(destination , JumpHight, 1, JumpTime))
                    
            .Join(transform.DOBlendableScaleBy(new Vector3(0, 0.2f, 0), JumpTime / 2).SetEase(Ease.InSine))
            .AppendCallback(() => {
            
                onStep.Invoke();
                playerSounds.Step();
                // Restarting from the landing keeps the player moving until a wall, a gap, Stop or
                // Lock ends the chain.
                StartCoroutine("Jump");
            
            });
        }
        else {
            
            if(hitWall) {
                
                currentDirection = Side.None;
                isMoving = false;
                DOTween.Sequence().Append(transform.DOBlendableScaleBy(new Vector3(0, -0.2f, 0), JumpTime / 4).SetEase(Ease.OutSine))
                    .Append(transform.DOBlendableScaleBy(new Vector3(0, 0.2f, 0), JumpTime / 3).SetEase(Ease.InSine));
                
                yield break;
            }
            
            // Blocks Move from starting a Jump while the player falls.
            isMoving = true;
        
            movement = DOTween.Sequence()
                .Append(transform.DOBlendableScaleBy(new Vector3(0, -0.2f, 0), JumpTime / 5).SetEase(Ease.OutSine))
                .AppendCallback(() => {
                
                    playerSounds.Fall();
                
                    // The death message goes out at takeoff, before the arc and the 8-unit drop
                    // play; after the drop, Fall locks the player.
                    Messenger.Invoke(Events.OnPlayerDied);
                })
                .Append(transform.DOJump(destination , JumpHight, 1, JumpTime))
                .Append(transform.DOBlendableLocalMoveBy(new Vector3(0, -8, 0), 0.35f))
                .AppendCallback(Fall);
        }
    }
    
    [Messenger.Handler(Events.OnGameEnded)]
    public void OnGameEnded() {
        Lock();
    }
    
    [Messenger.Handler(Events.OnEnemyCollided)]
    public void OnEnemyCollided() {
        if(isDead) return;
                
        Die();
    }

    /// <summary>
    /// isDead is set first, so Move and OnEnemyCollided ignore further calls.
    /// </summary>
    private void Die() {
        isDead = true;
        // Lock runs before the DOScale below, because Stop's transform.DOKill would otherwise kill
        // the shrink.
        Lock();
        GetComponent<Collider>().enabled = false;
        Messenger.Invoke(Events.OnPlayerDied);
        transform.DOScale(Vector3.zero, 0.25f);
        playerSounds.Die();
        dieParticle.Play();
    }

    private void Fall() {
        isDead = true;
        Lock();
    }

    private void Lock() {
        Stop();
        // Set after Stop cleared it, so input stays blocked until Respawn.
        isMoving = true;
        currentDirection = Side.None;
    }

    public void Respawn() {
        // Clears the flags set by Die, Fall and Lock and undoes Die's shrink; the position is left
        // unchanged.
        isDead = false;
        isMoving = false;
        currentDirection = Side.None;
        transform.localScale = Vector3.one;
        GetComponent<Collider>().enabled = true;
    }
    
    public void Translate(Vector3 position) {
        // Everything running is cancelled, so an old hop cannot land from the previous spot. The
        // new Jump continues in the kept currentDirection.
        StopAllCoroutines();
        transform.DOKill();
        movement.Kill();
        transform.localScale = Vector3.one;
        transform.position = position;
        
        StartCoroutine("Jump");
    }
    
    /// <summary>
    /// Unlike Lock, this leaves isMoving false, so the next swipe can start moving again.
    /// </summary>
    public void Stop() {
        StopAllCoroutines();
        transform.DOKill();
        movement.Kill();
        transform.localScale = Vector3.one;
        isMoving = false;
        currentDirection = Side.None;
    }
}
