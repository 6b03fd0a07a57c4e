/*
 * Builds parcel frontage in a Civil 3D site from property linework and right-of-way offset
 * alignments that the user picks. The one public method asks for two selections and adds the
 * picked lines, arcs and polylines to the named site as parcel segments through the COM interop
 * layer. It then finds where each alignment crosses that linework and copies the alignment's
 * sub-entities between those crossings as temporary Line and Arc objects. Each of these becomes a
 * parcel segment through its coordinates. Last, the named parcel and label styles are applied to
 * the parcels of the site. The .NET transaction opens entities, and the COM object model changes
 * the site, with entities bridged through their old id pointer.
 */
using System;
using System.Collections.Generic;
using Autodesk.AECC.Interop.Land;
using Autodesk.AECC.Interop.UiLand;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using AlignmentArc = Autodesk.Civil.DatabaseServices.AlignmentArc;
using AlignmentLine = Autodesk.Civil.DatabaseServices.AlignmentLine;
using AlignmentSpiral = Autodesk.Civil.DatabaseServices.AlignmentSpiral;
using ParcelSegment = Autodesk.Civil.DatabaseServices.ParcelSegment;
using AcadApp = Autodesk.AutoCAD.ApplicationServices.Application;


namespace RenleNix
{
    /// <summary>
    /// Holds the static command logic and keeps no fields, so nothing carries over between calls.
    /// </summary>
    public class ParcelTools
    {
        // The selected property linework must be crossed by at least one ROW (right of way) offset alignment. The geometry of
        // the ROW offset alignment is used to place arc segments rather than approximating them with lines.
        public static void MakeParcelFront(string siteName, string styleName, string labelName, bool addLabels, string lineLabelName, string arcLabelName, bool clockwise)
        {
            // ComTools supplies the editor, the drawing, the AutoCAD application and the Civil
            // document, and the prompts and COM lookups below all go through these handles.
            ComTools comTools = new ComTools();
            var ed = comTools.Ed;
            var doc = comTools.Doc;
            var acadApplication = comTools.AcadApplication;
            var civilDocument = comTools.CivilDocument;
            PromptSelectionOptions pso = new PromptSelectionOptions()
            {
                MessageForAdding = "Select existing property lines (Lines, Arcs, Polylines or Parcel Segments:",
                MessageForRemoval = "Remove existing property lines:"
            };
            // The operator pair makes an OR group over the entity start names, so an entity of any
            // one of the four types passes and all other entities are left out of the selection.
            SelectionFilter sfPropertyLinework = new SelectionFilter(new List<TypedValue>
            {
                new TypedValue((int)DxfCode.Operator, "<or"),
                new TypedValue((int)DxfCode.Start, "LINE"),
                new TypedValue((int)DxfCode.Start, "LWPOLYLINE"),
                new TypedValue((int)DxfCode.Start, "ARC"),
                new TypedValue((int)DxfCode.Start, "AECC_PARCEL_SEGMENT"), 
                new TypedValue((int)DxfCode.Operator, "or>"),
            }.ToArray());

            PromptSelectionResult poPromptSelectionResult = ed.GetSelection(pso, sfPropertyLinework);

            // Any status other than OK, such as a cancelled prompt, ends the command before the
            // drawing is changed.
            if (poPromptSelectionResult.Status != PromptStatus.OK) return;

            PromptSelectionOptions pso2 = new PromptSelectionOptions()
            {
                MessageForAdding = "Select ROW offset alignments:",
                MessageForRemoval = "Remove ROW offset alignments:"
            };
            SelectionFilter sfRowAlignment = new SelectionFilter(new List<TypedValue>
            {
                new TypedValue((int)DxfCode.Start, "AECC_ALIGNMENT"),
            }.ToArray());

            PromptSelectionResult poPromptSelectionResult2 = ed.GetSelection(pso2, sfRowAlignment);

            if (poPromptSelectionResult2.Status != PromptStatus.OK) return;

            DBObjectCollection myDBObjectCollection = new DBObjectCollection();

            dynamic parcelSite = null;
            // There is no break, so if several sites share the name, the last one enumerated is
            // used; the style lookups below follow the same rule.
            foreach (dynamic civilSite in civilDocument.Sites)
            {
                if (civilSite.Name == siteName)
                    parcelSite = civilSite;
            }

            // Without a matching site the method returns before a transaction is started or any
            // segment is added.
            if (parcelSite == null)
                return;

            using (var tr = doc.TransactionManager.StartTransaction())
            {
                foreach (ObjectId selectedObjectId in poPromptSelectionResult.Value.GetObjectIds())
                {
                    Entity selectedEntity = tr.GetObject(selectedObjectId, OpenMode.ForRead) as Entity;

                    // Picked parcel segments are not added again here, but they still count in the
                    // crossing pass below, which reads the whole first selection again.
                    if (selectedEntity == null || selectedEntity is ParcelSegment)
                        continue;

                    // OldIdPtr cast to long is the object id that ObjectIdToObject expects, and it
                    // yields the COM object that AddFromEntity takes.
                    dynamic comObject = acadApplication.ActiveDocument.ObjectIdToObject((long)selectedEntity.ObjectId.OldIdPtr);
                    parcelSite.ParcelSegments.AddFromEntity(comObject, true);
                }

                foreach (ObjectId rowAlignmentID in poPromptSelectionResult2.Value.GetObjectIds())
                {
                    var rowAlignment = tr.GetObject(rowAlignmentID, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Alignment;

                    // Holds the stations along this alignment where it crosses the picked
                    // linework, and these stations mark the stretch of alignment that becomes
                    // frontage.
                    List<double> intersectStations = new List<double>();

                    double intersectStation = 0;
                    double intersectOffset = 0;

                    double xCoordinate = 0;
                    double yCoordinate = 0;

                    foreach (ObjectId lineworkObjectID in poPromptSelectionResult.Value.GetObjectIds())
                    {
                        var selectedEntity = tr.GetObject(lineworkObjectID, OpenMode.ForRead) as Entity;

                        if (selectedEntity == null)
                            continue;

                        Point3dCollection interPoints = new Point3dCollection();

                        // OnBothOperands keeps only crossings that lie on both real objects, not
                        // on the extension of either one.
                        rowAlignment.IntersectWith(selectedEntity, Intersect.OnBothOperands, interPoints, IntPtr.Zero, IntPtr.Zero);

                        // Only entities crossed exactly once add a station, so an entity with no
                        // crossing, or a polyline the alignment cuts twice, adds nothing.
                        if (interPoints.Count == 1)
                        {
                            Point3d interPoint = interPoints[0];

                            // StationOffset turns the crossing point into a station on this
                            // alignment; the offset it also returns is not used.
                            rowAlignment.StationOffset(interPoint.X, interPoint.Y, ref intersectStation, ref intersectOffset);
                            intersectStations.Add(intersectStation);
                        }
                    }
                    
                    // Sorting ascending makes the first and last entries the bounds of the
                    // frontage and makes neighbouring entries the station pairs that the spiral
                    // case walks; for example, crossings at 400, 100 and 250 become 100, 250, 400,
                    // which give the pairs (100,250) and (250,400).
                    intersectStations.Sort();

                    // An alignment that crosses none of the linework is skipped and adds no
                    // segments.
                    if (intersectStations.Count == 0)
                        continue;

                    var rowStartStation = intersectStations[0];
                    var rowEndStation = intersectStations[intersectStations.Count - 1];

                    foreach (var alignmentEntityRaw in rowAlignment.Entities)
                    {
                        Point3d centerPt;
                        double startAngle, endAngle;

                        // The continue statements inside this switch move on to the next alignment
                        // sub-entity, not the next alignment.
                        switch (alignmentEntityRaw)
                        {
                            case AlignmentSpiral alignmentSpiral:
                                double alignmentSpiralStartStation = alignmentSpiral.StartStation;
                                double alignmentSpiralEndStation = alignmentSpiral.EndStation;

                                // A spiral is approximated by straight chords, and each pair of
                                // neighbouring crossings that overlaps the spiral's station range
                                // can add one Line.
                                for (var i = 0; i < intersectStations.Count - 1; i++)
                                {
                                    double startStation = intersectStations[i];
                                    double endStation = intersectStations[i + 1];

                                    // Offset 0 puts both points on the alignment itself, at the
                                    // two crossing stations of the pair.
                                    rowAlignment.PointLocation(startStation, 0, ref xCoordinate, ref yCoordinate);
                                    var midStartPoint = new Point3d(xCoordinate, yCoordinate, 0);

                                    rowAlignment.PointLocation(endStation, 0, ref xCoordinate, ref yCoordinate);
                                    var midEndPoint = new Point3d(xCoordinate, yCoordinate, 0);

                                    // The branches are tested in order. With a spiral from 200 to
                                    // 300 and crossings at 100, 250 and 400, pair (100,250) starts
                                    // before the spiral and ends inside it, giving a chord from
                                    // the spiral start to station 250. Pair (250,400) starts
                                    // inside and ends after, giving a chord from station 250 to
                                    // the spiral end. A pair with a station exactly on a spiral
                                    // boundary, such as a start of 200, matches no branch and adds
                                    // nothing.
                                    if (startStation > alignmentSpiralEndStation || endStation < alignmentSpiralStartStation)
                                        continue;
                                    else if (startStation < alignmentSpiralStartStation && endStation > alignmentSpiralEndStation)
                                    {
                                        // These messages report on the command line which overlap
                                        // case was taken for each pair.
                                        ed.WriteMessage("whole spiral\n");
                                        // The new points keep only X and Y, with Z set to 0, so
                                        // every collected segment lies flat.
                                        var spiralExtendStart = new Point3d(alignmentSpiral.StartPoint.X, alignmentSpiral.StartPoint.Y, 0);
                                        var spiralExtendEnd = new Point3d(alignmentSpiral.EndPoint.X, alignmentSpiral.EndPoint.Y, 0);
                                        var fullSpiralLine = new Line(spiralExtendStart, spiralExtendEnd);
                                        myDBObjectCollection.Add(fullSpiralLine);
                                    }
                                    else if (startStation < alignmentSpiralStartStation && endStation < alignmentSpiralEndStation)
                                    {
                                        ed.WriteMessage("start to intersection\n");
                                        var spiralExtendStart = new Point3d(alignmentSpiral.StartPoint.X, alignmentSpiral.StartPoint.Y, 0);
                                        var spiralExtendEnd = midEndPoint;
                                        var startInterLine = new Line(spiralExtendStart, spiralExtendEnd);
                                        myDBObjectCollection.Add(startInterLine);
                                    }
                                    else if (startStation < alignmentSpiralEndStation && endStation > alignmentSpiralEndStation)
                                    {
                                        ed.WriteMessage("intersection to end\n");
                                        var spiralExtendStart = midStartPoint;
                                        var spiralExtendEnd = new Point3d(alignmentSpiral.EndPoint.X, alignmentSpiral.EndPoint.Y, 0);
                                        var interEndLine = new Line(spiralExtendStart, spiralExtendEnd);
                                        myDBObjectCollection.Add(interEndLine);
                                    }
                                    else if (startStation > alignmentSpiralStartStation && endStation < alignmentSpiralEndStation)
                                    {
                                        ed.WriteMessage("intersection to intersection\n");
                                        var spiralExtendStart = midStartPoint;
                                        var spiralExtendEnd = midEndPoint;
                                        var interInterLine = new Line(spiralExtendStart, spiralExtendEnd);
                                        myDBObjectCollection.Add(interInterLine);
                                    }
                                }

                                break;

                            case AlignmentArc alignmentArc:
                                // An arc that overlaps the range from the first to the last
                                // crossing anywhere is copied in full; it is not trimmed at the
                                // crossings.
                                if (alignmentArc.StartStation > rowEndStation || alignmentArc.EndStation < rowStartStation)
                                    continue;
                                centerPt = new Point3d(alignmentArc.CenterPoint.X, alignmentArc.CenterPoint.Y, 0);
                                // Both angles are measured from the centre to an end point, in
                                // radians from the X axis.
                                startAngle = alignmentArc.CenterPoint.GetVectorTo(alignmentArc.StartPoint).Angle;
                                endAngle = alignmentArc.CenterPoint.GetVectorTo(alignmentArc.EndPoint).Angle;

                                // An AutoCAD Arc sweeps counterclockwise from its start angle to
                                // its end angle, so for a clockwise alignment arc the angles are
                                // swapped to cover the same piece of the circle.
                                myDBObjectCollection.Add(alignmentArc.Clockwise ? new Arc(centerPt, alignmentArc.Radius, endAngle, startAngle) :
                                                                                  new Arc(centerPt, alignmentArc.Radius, startAngle, endAngle));
                                break;

                            case AlignmentLine alignmentLine:
                                // Like arcs, a line that overlaps the crossing range is copied
                                // whole, end point to end point.
                                if (alignmentLine.StartStation > rowEndStation || alignmentLine.EndStation < rowStartStation)
                                    continue;
                                var lineStartPoint = new Point3d(alignmentLine.StartPoint.X, alignmentLine.StartPoint.Y, 0);
                                var lineEndPoint = new Point3d(alignmentLine.EndPoint.X, alignmentLine.EndPoint.Y, 0);

                                Line line = new Line(lineStartPoint, lineEndPoint);

                                myDBObjectCollection.Add(line);
                                break;
                        }
                    }
                }

      
                // The collected Line and Arc objects are never added to the drawing; only their
                // coordinates are passed to the COM calls that create the parcel segments.
                foreach (Entity dbObject in myDBObjectCollection)
                {
                    switch (dbObject)
                    {
                        case Arc arc:
                            Point3d arcStartPoint = arc.StartPoint;
                            // The mid point comes from rotating a radius-long X vector by the mean
                            // of the two angles. When the arc passes angle 0, EndAngle is less
                            // than StartAngle and the plain mean falls on the far side of the
                            // circle, so π is added. For example, a start of 5.5 and an end of 0.5
                            // give a mean of 3.0, and adding π gives about 6.14, which lies on the
                            // arc between 5.5 and 2π+0.5.
                            Point3d arcMidPoint = arc.Center + new Vector3d(arc.Radius, 0, 0).RotateBy((arc.EndAngle + arc.StartAngle) / 2 + (arc.EndAngle < arc.StartAngle ? Math.PI : 0), Vector3d.ZAxis);
                            Point3d arcEndPoint = arc.EndPoint;

                            // AddCurve2 takes the start point, a point on the curve and the end
                            // point, so the three points fix the arc with no separate direction
                            // flag.
                            parcelSite.ParcelSegments.AddCurve2(arcStartPoint.X, arcStartPoint.Y, arcMidPoint.X, arcMidPoint.Y, arcEndPoint.X, arcEndPoint.Y);
                            break;

                        case Line line:
                            Point3d lineStartPoint = line.StartPoint;
                            Point3d lineEndPoint = line.EndPoint;

                            parcelSite.ParcelSegments.AddLine(lineStartPoint.X, lineStartPoint.Y, lineEndPoint.X, lineEndPoint.Y);
                            break;
                    }
                }

                // Each style is looked up by name, and the last match wins as in the site lookup.
                dynamic parcelStyle = null;
                foreach (dynamic civilStyle in civilDocument.ParcelStyles)
                {
                    if (civilStyle.Name == styleName)
                        parcelStyle = civilStyle;
                }

                dynamic parcelLabelStyle = null;
                foreach (dynamic civilLabelStyle in civilDocument.ParcelLabelStyles.AreaLabelStyles)
                {
                    if (civilLabelStyle.Name == labelName)
                        parcelLabelStyle = civilLabelStyle;
                }

                dynamic parcelLineLabelStyle = null;
                foreach (dynamic civilLineLabelStyle in civilDocument.ParcelLabelStyles.LineLabelStyles)
                {
                    if (civilLineLabelStyle.Name == lineLabelName)
                        parcelLineLabelStyle = civilLineLabelStyle;
                }

                dynamic parcelCurveLabelStyle = null;
                foreach (dynamic civilCurveLabelStyle in civilDocument.ParcelLabelStyles.CurveLabelStyles)
                {
                    if (civilCurveLabelStyle.Name == arcLabelName)
                        parcelCurveLabelStyle = civilCurveLabelStyle;
                }

                // If any of the four named styles is missing, the method returns before Commit, so
                // the transaction is disposed uncommitted and no parcel is restyled or labelled.
                if (parcelStyle == null || parcelLabelStyle == null || parcelLineLabelStyle == null || parcelCurveLabelStyle == null)
                    return;

                // This loop covers every parcel in the site, not only the ones formed from this
                // selection.
                foreach (dynamic parcel in parcelSite.Parcels)
                {
                    parcel.Style = parcelStyle;
                    parcel.AreaLabelStyle = parcelLabelStyle;

                    // The clockwise flag from the caller is passed straight through to set the
                    // order in which the segment labels are placed.
                    if (addLabels)
                        parcel.AddMultipleSegmentLabels(parcelLineLabelStyle, parcelCurveLabelStyle, clockwise);
                }
                tr.Commit();
            }
        }
    }
}
