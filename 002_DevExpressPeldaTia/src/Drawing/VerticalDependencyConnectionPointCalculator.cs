/*
 * Chooses where a connector attaches to a vertical intermediate segment and which ways a line may
 * run from there. Calculate first asks the segment for a projection of the connector's end; if
 * that is not Point.Empty, it is used with Left and Right allowed. Otherwise the point lies at
 * Start.X, at whichever of Start.Y or an adjusted end Y is nearer the connector end, and
 * CalculateAvailableConnectionDirection derives the directions from that choice and the
 * neighbouring segments.
 */
namespace DevExpress.PeldaTia.Drawing {
    using System;
    using System.Drawing;

    public class VerticalDependencyConnectionPointCalculator : ConnectionPointCalculatorBase {
        public VerticalDependencyConnectionPointCalculator(DependencyIntermediateViewInfo dependencyViewInfo)
            : base(dependencyViewInfo) {
        }
        public override DependencyConnectionPointInfo Calculate(ConnectorItemBase aptConnector, DependencyIntermediateViewInfo prev, DependencyIntermediateViewInfo next) {
            Point resultPreviousProjection = ViewInfo.GetPointProjection(aptConnector.End);
            DependencyConnectionPointInfo info = new DependencyConnectionPointInfo();
            if (resultPreviousProjection != Point.Empty) {
                info.Point = resultPreviousProjection;
                info.AvailableDirections = DependencyConnectionDirectionType.Left | DependencyConnectionDirectionType.Right;
                return info;
            }
            // Reads the last dependency view info, so at least one must be present.
            int count = ViewInfo.DependencyViewInfos.Count;
            DependencyViewInfo lastVI = ViewInfo.DependencyViewInfos[count - 1];
            // When the last view info has an end appointment, the end Y is pulled back by the
            // connector length. Example: End.Y 200 and Length 10 give 190.
            int endPointY = lastVI.EndAppointmentViewInfo == null ? End.Y : End.Y - aptConnector.Length;
            int pointPosY = GetNearestPoint(Start.Y, endPointY, aptConnector.End.Y);
            info.Point = new Point(Start.X, pointPosY);
            info.AvailableDirections = CalculateAvailableConnectionDirection(prev, next, pointPosY);
            return info;
        }

        /// <summary>
        /// Ties go to point2. Example: target 15 between 10 and 20 returns 20.
        /// </summary>
        protected internal int GetNearestPoint(int point1, int point2, int target) {
            if (Math.Abs(target - point1) < Math.Abs(target - point2))
                return point1;
            return point2;
        }
        /// <summary>
        /// At Start.Y the result is Top plus Right when prev starts left of Start.X, else Left. At
        /// End.Y it is Bottom plus Left when next ends right of End.X, else Right. A missing
        /// neighbour in either case gives None.
        /// </summary>
        DependencyConnectionDirectionType CalculateAvailableConnectionDirection(DependencyIntermediateViewInfo prev, DependencyIntermediateViewInfo next, int nearestY) {
            DependencyConnectionDirectionType dependencyType = DependencyConnectionDirectionType.None;
            if (Start.Y == nearestY) {
                if (prev == null)
                    return dependencyType;
                dependencyType = DependencyConnectionDirectionType.Top;
                if (prev.Start.X < Start.X) {
                    dependencyType = dependencyType | DependencyConnectionDirectionType.Right;
                }
                else {
                    dependencyType = dependencyType | DependencyConnectionDirectionType.Left;
                }
            }
            else if (End.Y == nearestY) {
                if (next == null)
                    return dependencyType;
                dependencyType = DependencyConnectionDirectionType.Bottom;
                if (next.End.X > End.X)
                    dependencyType |= DependencyConnectionDirectionType.Left;
                else
                    dependencyType |= DependencyConnectionDirectionType.Right;
            }
            else {
                // This branch is also reached when the end Y was pulled back by the connector
                // length, since that value equals neither Start.Y nor End.Y.
                dependencyType |= DependencyConnectionDirectionType.Left | DependencyConnectionDirectionType.Right;
            }
            return dependencyType;
        }
    }
}
