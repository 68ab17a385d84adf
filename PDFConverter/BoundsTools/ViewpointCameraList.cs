/*
 * Keeps a list of cameras that starts empty; CollectCameras hands this list and the source
 * bounding box to a new ViewpointCamera, whose own CollectCameras fills it.
 */
using System.Collections.Generic;

namespace BoundsTools
{
    class ViewpointCameraList
    {
        //List of cameras
        public List<VMModelContainer.BaseCamera> Cameras;

        //Constructor
        public ViewpointCameraList()
        {
            Cameras = new List<VMModelContainer.BaseCamera>();
        }

        public void CollectCameras(VMModelContainer.BoundingBox boundingBoxSourceFile)
        {
            new ViewpointCameras.ViewpointCamera()
                .CollectCameras(Cameras, boundingBoxSourceFile);
        }
    }
}
