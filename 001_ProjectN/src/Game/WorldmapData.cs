/*
 * Describes a world map as three lists: background images, stage or lock points at integer
 * positions, and animated sprites with a tween style and depth. Every type has public setters and
 * a parameterless constructor, which lets the provider's JSON converter fill it. Points are looked
 * up by id, and a point found by its type and data value leads to the point whose id follows it.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Linq;

using LanneRo;

namespace ProjectN.Game {
    public class WorldmapData {

        [StructLayout(LayoutKind.Sequential)]
		public struct Pos2D {
			public Pos2D(int x, int y) {
				this.x = x; this.y = y;
			}
			public int x { get; set; }
			public int y { get; set; }
		}
		
		[StructLayout(LayoutKind.Sequential)]
		public struct Dimension {
			public Dimension(int width, int height) {
				this.width = width; this.height = height;
			}
			public int width { get; set; }
			public int height { get; set; }
		}

        public class MapPoint {
            public enum Type {
                Stage = 0, Lock
            }
            public MapPoint(int id, int data, Pos2D pos, Type type) {
                this.id = id;
                this.data = data;
                this.type = type;
                this.pos = pos;
            }

            public MapPoint() {

            }
            public int id { get; set; }
            public Type type { get; set; }
            public int data { get; set; }
            public Pos2D pos { get; set; }
        }

        public class MapAniObj {
            public enum TweenType {
                None, Shake, BounceHardly, BounceSoftly, ShakeLikeTree, ShakeSolidObject, Opacity, VerticalPull, ShakeRange2
            }
            /// <summary>
            /// Depth defaults to 2 when the caller gives none.
            /// </summary>
            public MapAniObj(Pos2D pos, Dimension size, string sprite, TweenType tweenType, int depth=2) {
                this.pos = pos;
                this.size = size;
                this.sprite = sprite;
                this.tweenType = tweenType;
                this.depth = depth;
            }

            public MapAniObj() {

            }
            public Pos2D pos { get; set; }
            public string sprite { get; set; }
            public Dimension size { get; set; }
            public int depth { get; set; }
            public TweenType tweenType { get; set; }
        }

        public class BackgroundImage {

            public BackgroundImage() {

            }

            public string fileName { get; set; }
            public int width { get; set; }
            public int height { get; set; }
        }

        /// <summary>
        /// Lists start empty rather than null so callers can add to them directly.
        /// </summary>
        public WorldmapData() {
            this.BackgroundImages = new List<BackgroundImage>();
            MapPoints = new List<WorldmapData.MapPoint>();
            MapAniObjects = new List<MapAniObj>();
        }

        public List<BackgroundImage> BackgroundImages {
            get; set;
        }

        public List<MapPoint> MapPoints {
            get; set;
        }

        public List<MapAniObj> MapAniObjects {
            get; set;
        }

        /// <summary>
        /// Single throws when no point or more than one point has the id; the catch turns both into
        /// null, so a duplicated id reads the same as a missing one.
        /// </summary>
        public MapPoint GetMapPoint(int indexID)  {
            try {
                return MapPoints.Where (p => p.id == indexID).Single();
            }catch(Exception) {
                return null;
            }
        }

        /// <summary>
        /// Needs exactly one point with this type and data, then returns the point whose id is one
        /// higher, of any type. For example, a Lock point with data 7 and id 4 yields the point
        /// with id 5; no match, several matches or no id 5 all give null.
        /// </summary>
        public MapPoint FindNextPointByIDData(int IDData, MapPoint.Type type) {
            try {
                MapPoint point = MapPoints.Where(p => p.type == type && p.data == IDData).Single();
                return GetMapPoint(point.id+1);
            } catch (Exception) {
                return null;
            }
        }

        
    }
}
