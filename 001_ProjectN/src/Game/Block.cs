/*
 * A single board piece. Init looks up its definition by type and draws its sprite. Move tweens it
 * to a grid cell's position, and when a move with the default callback ends, LateUpdate plays
 * BlockAnimation.Land and a throttled fall sound for block and cream types. Attack lowers hp
 * according to an attack kind and marks the piece dead at zero. Each tween started here goes
 * through StopAnimation first, which cancels the stored squash sequence and any tweens on the
 * component or its transform, so a new animation does not fight an old one.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using System;

namespace ProjectN.Game
{
    public class Block : MonoBehaviour
    {

        public tk2dSprite Image;
        public tk2dSprite Arrow;
        /// <summary>
        /// Holds the last squash sequence from BlockAnimation.Drag or Land, so StopAnimation can
        /// cancel it.
        /// </summary>
        public Sequence seqAnimation;
        
        [Flags]
        public enum Types
        {
            none = 0,
            empty        = 1,
            back         = 2,
            block        = 3,
            mouse        = 4,
            bomb         = 5,
            jelly        = 6,
            rock         = 7,
            cream        = 8,
            choco        = 9,
            ribbon       = 10,
            collection1  = 11,
            collection2  = 12
        }
        
        /// <summary>
        /// Values are used as sprite sorting orders, and higher draws on top; for example, L25 (15)
        /// sits above L2 (10).
        /// </summary>
        public enum Layers
        {
            L0 = 0,
            L1 = 1,
            L15 = 5,
            L2 = 10,
            L25 = 15,
            L3 = 20,
            L4 = 30,
            L5 = 40
        }

        public enum Tweens
        {
            none = 0,
            immediate,
            normal,
            alpha,
            scale,
            scaleBack
        }

        public enum Colors
        {
            none,
            a,
            b,
            c,
            d,
            e,
            any,
            all
        }

        public enum Effects
        {
            None,
            Auto,
            Line,
            Rainbow
        }

        public enum Fxs
        {
            none,
            block,
            normal1,
            normal2,
            blockPack,
            rock1,
            jelly1,
            cream1,
            choco,
            ribbon
        }

        /// <summary>
        /// The per-type definition from BlockDefProvider. The tween, fx, Order and Can* properties
        /// read it, so they need Init to have run.
        /// </summary>
        protected BlockDef def;
        protected Types type;
        protected int hp;
        protected Colors color;
        protected Effects effect;
        protected int column;
        protected int row;
        protected bool die;
        public bool llock;
        protected Transform trans;
        public bool IsMove;
        /// <summary>
        /// Set by OnMoveComplete and used once by the next LateUpdate, which clears it.
        /// </summary>
        public bool IsComplete;
        public int EffectX;
        public int EffectY;
        public tk2dTextMesh BombCountLbl;
        protected int bombCount;

        /// <summary>
        /// Shared by all blocks, so the fall sound plays at most once per second however many
        /// blocks land together.
        /// </summary>
        static float lastPlaySoundTime_s;

        public void Awake()
        {
            // Cached for the tweens and for Scale; the Scale assignment in Init relies on Awake
            // having run.
            trans = this.transform;
        }

        public void Setup(Transform parent)
        {
            name = "block";
            transform.parent = parent;
            transform.localScale = Vector3.one;
        }

        public void Init(Types type, Colors color, int hp = 1)
        {
            this.type = type;
            this.color = color;
            this.hp = hp;

            // def must be set before UpdateImage, because UpdateImage reads Order from it.
            def = BlockDefProvider.Get(type);

            UpdateImage(type, color, hp);
            Scale = 1;
        }

        public void Move(int column, int row, bool lr, TweenDelegate.TweenCallback callback = null)
        {
            // Moves with lr false take 1.5 times as long.
            float delayLr = lr ? 1f : 1.5f;

            var to = BlockUtil.Unit2Pos(column, row);
            float distance = (trans.localPosition - to).magnitude;
            // Duration grows with distance at 0.1 s per Height: a distance of 188 units gives 0.2
            // s, or 0.3 s when lr is false.
            float delay = distance / BlockConfig.Height * 0.1f;

            StopAnimation();
            // Only the default OnMoveComplete sets IsComplete, so a caller-supplied callback skips
            // the landing bounce and sound.
            HOTween.To(trans, delay * delayLr, new TweenParms()
                .Prop("localPosition", to)
                .Ease(EaseType.Linear)
                .OnComplete(callback ?? OnMoveComplete));
            IsMove = true;
            IsComplete = false;
        }

        /// <summary>
        /// Runs the same tween as Move but leaves IsMove as it was.
        /// </summary>
        public void Move2(int column, int row, bool lr, TweenDelegate.TweenCallback callback = null)
        {
            float delayLr = lr ? 1f : 1.5f;

            var to = BlockUtil.Unit2Pos(column, row);
            float distance = (trans.localPosition - to).magnitude;
            float delay = distance / BlockConfig.Height * 0.1f;

            StopAnimation();
            HOTween.To(trans, delay * delayLr, new TweenParms()
                .Prop("localPosition", to)
                .Ease(EaseType.Linear)
                .OnComplete(callback ?? OnMoveComplete));
            IsComplete = false;
        }

        public void OnMoveComplete()
        {
            IsMove = false;
            IsComplete = true;
        }

        /// <summary>
        /// Runs the landing effect in the frame after a move finishes; only block and cream types
        /// bounce and play the sound.
        /// </summary>
        public void LateUpdate()
        {
            if (IsComplete)
            {
                IsComplete = false;
                if (type == Types.block || type == Types.cream)
                {

                    BlockAnimation.Land(this);

                    // Skips the sound if one played within the last second.
                    if (lastPlaySoundTime_s + 1 < Time.time)
                    {
                        OOO.PlaySound(SoundType.dessert_fall_1);
                        lastPlaySoundTime_s = Time.time;
                    }
                }
            }
   		}

        /// <summary>
        /// Updates only the logical cell; the sprite stays where it is until Move or SetPos runs.
        /// </summary>
        public void SetCR(int column, int row)
        {
            this.column = column;
            this.row = row;
        }

        /// <summary>
        /// A timed move with no completion callback, so no landing bounce follows and IsMove is not
        /// changed.
        /// </summary>
        public void SetPos(int column, int row, float duration)
        {
            StopAnimation();
            HOTween.To(transform, duration, "localPosition", BlockUtil.Unit2Pos(column, row));
            IsComplete = false;
        }
        /// <summary>
        /// Snaps the block into place at once; unlike the timed overload, it does not call
        /// StopAnimation.
        /// </summary>
        public void SetPos(int column, int row)
        {
            transform.localPosition = BlockUtil.Unit2Pos(column, row);
        }
        private void StartLandingAnimation()
        {

        }

        public void StopAnimation()
        {
            

            // A finished sequence is left alone. Killing an unfinished one can leave the block
            // mid-squash, so its scale is reset to one.
            if (seqAnimation != null && !seqAnimation.isComplete)
            {
                seqAnimation.Kill();
                transform.localScale = Vector3.one;
            }

            // Kills tweens aimed at the component itself, such as the Scale tweens from Pop and
            // Swap, and at its transform, which carries position and scale tweens.
            if (HOTween.IsTweening(this))
                HOTween.Kill(this);

            if (HOTween.IsTweening(trans))
                HOTween.Kill(trans);

        }

        /// <summary>
        /// Changing the effect redraws the sprite only for the block type; for other types it just
        /// clears the image rotation.
        /// </summary>
        public Effects Effect
        {
            get { return effect; }
            set
            {
                effect = value;
                // Rainbow clears the color before the sprite name is built from the effect and
                // color.
                if (effect == Effects.Rainbow) color = Colors.none;

                OOO.Active(Arrow, false);

                if (type == Types.block)
                {
                    string imageName = BlockUtil.SpriteName(value, color); //获得图片名称
                    if (Image)
                    {
                        // Effect sprites sort at L25 (15), above plain blocks at L2 (10).
                        if (value != Effects.None)
                            Image.SortingOrder = (int)Layers.L25;
                        else
                            Image.SortingOrder = (int)Layers.L2;
                        OOO.Set(Image, imageName);
                        if (value == Effects.Line)
                        {
                            // Line sprites turn toward the direction given by EffectX and EffectY,
                            // so set those before assigning Effect.
                            float rotateAngle = BlockUtil.GetAngle(EffectX, EffectY);
                            OOO.Rotation(Image, 0.0f, 0.0f, rotateAngle);
                        }
                        else if (value != Effects.None)
                        {
                            OOO.Rotation(Image, 0.0f, 0.0f, 0.0f);
                        }
                        if (value == Effects.None)
                        {
                            OOO.Rotation(Image, 0.0f, 0.0f, 0.0f);
                        }
                    }
                }
                else
                {
                    OOO.Rotation(Image, 0.0f, 0.0f, 0.0f);
                }
            }

        }

        /// <summary>
        /// Setting the count also writes it to the label, which UpdateImage shows only for bomb
        /// blocks.
        /// </summary>
        public int BombCount
        {
            get { return bombCount; }
            set
            {
                bombCount = value;
                OOO.Set(BombCountLbl, value);
            }
        }

        public Types Type
        {
            get { return type; }
        }

        public Colors Color
        {
            get { return color; }
        }

        public int Hp
        {
            get { return hp; }
        }

        /// <summary>
        /// Scales the block transform evenly in x and y. The getter reads only x, so during a Drag
        /// or Land squash it reports the x factor.
        /// </summary>
        public float Scale
        {
            set { trans.localScale = new Vector3(value, value); }
            get { return trans.localScale.x; }
        }

        public int Column
        {
            get { return column; }
        }

        public int Row
        {
            get { return row; }
        }

        /// <summary>
        /// Acts on the Image sprite only; BombCountLbl keeps its own alpha.
        /// </summary>
        public float Alpha
        {
            set
            {
                Color col = Image.color;
                col.a = value;
                Image.color = col;
            }
            get
            {
                return Image.color.a;
            }
        }

        /// <summary>
        /// Rotates the Image's own transform in degrees about z, separately from the block
        /// transform that moves use.
        /// </summary>
        public float Rotation
        {
            set { Image.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, value)); }
            get { return Image.transform.localRotation.eulerAngles.z; }
        }

        public bool IsDie
        {
            get { return die; }
            set { die = value; }
        }

        /// <summary>
        /// This and the following properties read def, which Init fills in.
        /// </summary>
        public Tweens tween
        {
            get { return def.tween; }
        }
        public Fxs fx
        {
            get { return def.fx; }
        }

        public Layers Order
        {
            get { return def.layer; }
        }

        public bool CanPassThrough
        {
            get { return def.passThrough; }
        }

        public bool CanDrag
        {
            get { return def.drag; }
        }

        public bool CanMovable
        {
            get { return def.movable; }
        }

        /// <summary>
        /// Reports whether an attack kind affects this block. Kind 0 hits every type except none,
        /// empty, back and the two collection types. Kind 1 hits only rock, cream, ribbon and
        /// choco, and any other kind returns false.
        /// </summary>
        public bool TryAttack(int attackType)
        {
            if (attackType == 0) 
            {
                if (type == Types.block ||
                    type == Types.mouse ||
                    type == Types.bomb  ||
                    type == Types.jelly ||
                    type == Types.rock ||
                    type == Types.ribbon ||
                    type == Types.choco ||
                    type == Types.cream)
                {
                    return true;
                }

            }
            if (attackType == 1)
            {
                if (type == Types.rock ||
                    type == Types.cream ||
                    type == Types.ribbon ||
                    type == Types.choco)
                {
                    return true;
                }
            }
            return false;

        }

        public void Attack(int attackType)
        {
            if (!TryAttack(attackType)) return;
            // Plays a type-specific sound; block and mouse have none.
            switch (type)
            {
                case Types.jelly:
                    OOO.PlaySound(SoundType.jelly_removed);
                    break;
                case Types.rock:
                    OOO.PlaySound(SoundType.stone_removed);
                    break;
                case Types.ribbon:
                    OOO.PlaySound(SoundType.rope_broken);
                    break;
                case Types.choco:
                    OOO.PlaySound(SoundType.chocolate_removed);
                    break;
                case Types.bomb:
                    OOO.PlaySound(SoundType.bomb_removed);
                    break;
                case Types.cream:
                    OOO.PlaySound(SoundType.cream_removed);
                    break;
            }
            // For example, a rock with hp 2 is redrawn at hp 1 on the first hit and marked dead on
            // the second. The sprite is not redrawn on death.
            hp--;
            if (hp <= 0)
            {
                die = true;
            }
            else
            {
                UpdateImage(type, color, hp);
            }
         }

        /// <summary>
        /// Picks the sprite from type, color and hp, so damaged blocks change their look. It then
        /// sorts the sprite at the definition's layer and resizes it to its pixel size.
        /// </summary>
        public void UpdateImage(Types type, Colors color, int hp)
        {

            if (Image)
            {
                Image.SetSprite(BlockUtil.SpriteName(type, color, hp));
                Image.SortingOrder = (int)Order;
                Image.MakePixelPerfect();
            }

            if(type == Types.bomb)
                OOO.Active(BombCountLbl, true);
            else
                OOO.Active(BombCountLbl, false);

        }
    }
}
